/*
 * Builds the current application user and the set of right ids they hold. A user comes from one of
 * three paths: a name and password checked against active rows in tblUsers, a stored user id, or
 * the frmLogin dialog. Each path then loads every rightId granted through the user's groups. Login
 * is the entry point. With auto-logon it first tries credentials stored in the registry and falls
 * back to the id/dialog constructor. An account named administrator (any case) may log in without
 * rights, passes every right check and cannot be deleted.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using LANRIVEX.LANRIVEXException;
using LANRIVEX.Database;
using System.Web.Security;


namespace LANRIVEX.MinoZo
{
    public class clsUser
    {
        /// <summary>
        /// Built by the private constructor, so its userID stays 0, its name stays "GUEST" and its
        /// rights table is empty; CheckUserRight therefore returns false for every key.
        /// </summary>
        public static clsUser Guest = new clsUser("GUEST");
        private string userName;
        private long userID;
        public string UserName
        {
            get
            {
                return userName;
            }
        }
        public long UserID
        {
            get
            {
                return userID;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
        }

        public class UserNotFoundException : Exception
        {
            public UserNotFoundException() { }
        }
        public class IncorrectPasswordException : Exception
        {
            public IncorrectPasswordException() { }
        }

        /// <summary>
        /// Both key and value are the right id as a long, and only keys are looked up; each
        /// logging-in constructor replaces the table.
        /// </summary>
        private Hashtable userRights = new Hashtable();

        private string name = "GUEST";

        private clsUser(string userName)
        {
            this.userName = userName;
        }
        /// <summary>
        /// Passing id 0 skips the stored-id branch, so the login dialog is always shown.
        /// </summary>
        internal clsUser(bool useAutoLogon) : this(0, useAutoLogon) { }
        public clsUser(string userName, string password)
        {
            // Quotes in the name are doubled so the value stays inside the SQL literal, and rows
            // flagged inactive=1 are excluded.
            DataTable users = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUsers WHERE username='" + userName.Replace("'", "''") + "' AND (inactive IS NULL OR inactive<>1)");

            // No match and several rows with the same username both count as not found.
            if (users.Rows.Count != 1)
            {
                throw new UserNotFoundException();
            }

            // The password's SHA1 hex string from FormsAuthentication must equal the stored userPw
            // text exactly.
            if ( FormsAuthentication.HashPasswordForStoringInConfigFile(password, "sha1") != users.Rows[0]["userPw"].ToString() )
            {
                throw new IncorrectPasswordException();
            }

            this.userName = users.Rows[0]["userName"].ToString();
            // Each leading part gets a trailing space that TrimStart removes again when the part
            // is empty; for first name "A", empty userAdd and surname "B" this gives "A " + "" +
            // "B" = "A B".
            name = (users.Rows[0]["userFirstName"].ToString() + " ").TrimStart() + (users.Rows[0]["userAdd"].ToString() + " ").TrimStart() + users.Rows[0]["userSurName"].ToString();
            userID = long.Parse(users.Rows[0]["UserId"].ToString());

            userRights = new Hashtable();

            // The WHERE on uug.userID keeps only groups the user belongs to, so a right held by
            // several groups comes back several times.
            DataTable userRightsTable = clsModule.DatabaseConnection.GetRecordSet("SELECT ugr.rightId FROM tblUserGroups_Rights AS ugr LEFT JOIN tblUsers_UserGroups uug ON uug.userGroupID = ugr.userGroupID WHERE uug.userID= " + userID);
            for (int i = 0; i < userRightsTable.Rows.Count; i++)
            {
                // Skipping keys already present keeps Hashtable.Add from throwing on a right
                // shared by two groups.
                if (!userRights.ContainsKey(long.Parse(userRightsTable.Rows[i]["rightId"].ToString())))
                {
                    userRights.Add(long.Parse(userRightsTable.Rows[i]["rightId"].ToString()),
                                       long.Parse(userRightsTable.Rows[i]["rightId"].ToString()));
                }
            }
            // An administrator account is exempt here because CheckUserRight grants it everything
            // anyway.
            if (userRightsTable.Rows.Count < 1 && userName.ToLower() != "administrator")
            {
                throw new Exception("Inloggen mislukt. Er zijn nog geen rechten voor deze gebruiker ingesteld.");
            }
        }
        /// <summary>
        /// Uses the given id when it matches exactly one active user; otherwise the id is reset to
        /// 0 and the login dialog decides the user.
        /// </summary>
        internal clsUser(long userId, bool useAutoLogon)
        {
            if (userId > 0)
            {
                userID = userId;
                DataTable users = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUsers WHERE userId=" + userId + " AND (inactive IS NULL OR inactive<>1)");
                if (users.Rows.Count != 1)
                {
                    // Resetting the parameter as well sends control into the dialog branch below.
                    userId = userID = 0;
                }
                else
                {
                    userName = users.Rows[0]["userName"].ToString();
                    name = (users.Rows[0]["userFirstName"].ToString() + " ").TrimStart()
                                 + (users.Rows[0]["userAdd"].ToString() + " ").TrimStart() + users.Rows[0]["userSurName"].ToString();
                }
            }
            if (userId < 1)
            {
                frmLogin login = new frmLogin(useAutoLogon);
                login.ShowDialog();
                // A null UserName means the dialog closed without a successful login.
                if (login.UserName == null)
                {
                    throw new LogonFailedException("Inloggen mislukt. Geen geldige gebruikersnaam en/of wachtwoord.");
                }

                userName = login.UserName;
                userID = login.UserID;

                // If this row is not found, name keeps "GUEST" while userName and userID still
                // come from the dialog.
                DataTable users = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUsers WHERE userId=" + userID + " AND (inactive IS NULL OR inactive<>1)");
                if (users.Rows.Count == 1)
                {
                    name = (users.Rows[0]["userFirstName"].ToString() + " ").TrimStart()
                                 + (users.Rows[0]["userAdd"].ToString() + " ").TrimStart() + users.Rows[0]["userSurName"].ToString();
                }
            }
            userRights = new Hashtable();

            DataTable rights = clsModule.DatabaseConnection.GetRecordSet("SELECT ugr.rightId FROM tblUserGroups_Rights AS ugr LEFT JOIN tblUsers_UserGroups uug ON uug.userGroupID = ugr.userGroupID WHERE uug.userID= " + userID);
            for (int i = 0; i < rights.Rows.Count; i++)
            {
                if (!userRights.ContainsKey(long.Parse(rights.Rows[i]["rightId"].ToString())))
                {
                    userRights.Add(long.Parse(rights.Rows[i]["rightId"].ToString()),
                                       long.Parse(rights.Rows[i]["rightId"].ToString()));
                }
            }
            if (rights.Rows.Count < 1 && userName.ToLower() != "administrator")
            {
                throw new Exception("Inloggen mislukt. Er zijn nog geen rechten voor deze gebruiker ingesteld.");
            }
        }
        /// <summary>
        /// Decides by username, not id, so any account named administrator in any case gets every
        /// right.
        /// </summary>
        public bool CheckUserRight(long key)
        {
            // Administrator heeft alle rechten.
            if (UserName.ToLower() == "administrator") return true;  

            return userRights.Contains(key);
        }

        public bool IsMemberOfGroup(long groupId)
        {
            // Asks the database on every call instead of using the rights loaded at login.
            DataTable userGroupTbl = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUsers_UserGroups WHERE userGroupID=" + groupId + " AND userId=" + userID);
            return userGroupTbl.Rows.Count > 0;
        }

        /// <summary>
        /// Soft delete: the row is flagged inactive so the login queries skip it, and its group
        /// memberships are removed. Returns false only for the administrator account and true
        /// otherwise, even when the prompt is declined; ids of 0 or less throw.
        /// </summary>
        internal static bool DeleteUser(long ID)
        {
            if (ID > 0)
            {
                DataTable user = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUsers WHERE userID = " + ID);
                if (user.Rows.Count == 1 && user.Rows[0]["username"].ToString().ToLower() == "administrator")
                {
                    MsgBox.Show("Het administrator-account kan niet verwijderd worden.");
                    return false;
                }

                if (MsgBox.Show("Weet u zeker dat u deze gebruiker wilt verwijderen?", MessageBoxIcon.Question, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    clsModule.DatabaseConnection.ExecuteQuery("UPDATE tblUsers SET inactive=1 WHERE userID = " + ID);
                    clsModule.DatabaseConnection.ExecuteQuery("DELETE FROM tblUsers_UserGroups WHERE userID = " + ID);
                }
                return true;
            }
            throw new IllegalIDException("Geen geldige ID " + ID);
        }
        /// <summary>
        /// Returns true whether or not the user confirms; ids of 0 or less throw
        /// IllegalIDException.
        /// </summary>
        internal static bool DeleteUserGroup(long ID)
        {
            if (ID > 0)
            {
                // Both deletes run only after a Yes, first the group row and then its memberships.
                if (MsgBox.Show("Weet u zeker dat u deze gebruikersgroep wilt verwijderen?", MessageBoxIcon.Question, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    clsModule.DatabaseConnection.ExecuteQuery("DELETE FROM tblUserGroups WHERE ID = " + ID);
                    clsModule.DatabaseConnection.ExecuteQuery("DELETE FROM tblUsers_UserGroups WHERE usergroupID = " + ID);

                }
                return true;
            }
            throw new IllegalIDException("Geen geldige ID " + ID);
        }


        public static clsUser Login(bool useAutoLogon)
        {
            if (useAutoLogon)
            {
                // Both values default to an empty string, and an empty value skips the
                // stored-credential attempt.
                string userName = WindowsRegister.GetRegistryValue(enHKeys.HKEY_CURRENT_USER, "", "Username", "");
                string password = WindowsRegister.GetRegistryValue(enHKeys.HKEY_CURRENT_USER, "", "UserPassword", "");

                if (password.Length > 0 && userName.Length > 0)
                {
                    try
                    {
                        // Every occurrence of the lowercased machine name is removed from the
                        // decrypted text before the password check.
                        return new clsUser(userName, new LANRIVEXEncryption().Decrypt(password).Replace(Environment.MachineName.ToLower(), ""));
                    }
                    catch (UserNotFoundException)
                    {
                    }
                    catch (IncorrectPasswordException)
                    {
                    }
                }
                // Reached when credentials are missing or rejected, so the next start does not
                // repeat the failed attempt; other exceptions, such as having no rights, propagate
                // without clearing it.
                WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "", "UserPassword", "");
            }
            // Falls back to the id-0 constructor, passing the flag on to frmLogin.
            return new clsUser(useAutoLogon);
        }

    }
}
