-- MinoZo's tables: users, user groups, group members and group rights (MariaDB).
-- The rights themselves are not a table: the host program passes its list of Right objects.
-- A user logs on with userName and the SHA1 of the password (40 upper-case hex characters);
-- "administrator" has every right, other users need a group with rights.
CREATE TABLE tblUsers (
  userID BIGINT AUTO_INCREMENT PRIMARY KEY,
  userName VARCHAR(50) NOT NULL,
  userPw CHAR(40) NOT NULL DEFAULT '',
  userInitials VARCHAR(10) NOT NULL DEFAULT '',
  userFirstName VARCHAR(50) NOT NULL DEFAULT '',
  userAdd VARCHAR(20) NOT NULL DEFAULT '',
  userSurName VARCHAR(50) NOT NULL DEFAULT '',
  userPhone VARCHAR(20) NOT NULL DEFAULT '',
  userMobile VARCHAR(20) NOT NULL DEFAULT '',
  userFax VARCHAR(20) NOT NULL DEFAULT '',
  userEmail VARCHAR(100) NOT NULL DEFAULT '',
  userStreet VARCHAR(100) NOT NULL DEFAULT '',
  userNr VARCHAR(10) NOT NULL DEFAULT '',
  userNrAdd VARCHAR(10) NOT NULL DEFAULT '',
  userZip VARCHAR(10) NOT NULL DEFAULT '',
  userCity VARCHAR(50) NOT NULL DEFAULT '',
  userEmpSince DATETIME NULL,
  userBirthDate DATETIME NULL,
  inactive TINYINT NULL
);

CREATE TABLE tblUserGroups (
  ID BIGINT AUTO_INCREMENT PRIMARY KEY,
  groupName VARCHAR(50) NOT NULL,
  description TEXT NOT NULL
);

CREATE TABLE tblUsers_UserGroups (
  ID BIGINT AUTO_INCREMENT PRIMARY KEY,
  userID BIGINT NOT NULL,
  userGroupID BIGINT NOT NULL
);

CREATE TABLE tblUserGroups_Rights (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  userGroupID BIGINT NOT NULL,
  rightId BIGINT NOT NULL
);
