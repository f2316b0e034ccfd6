#!/usr/bin/env bash
# Starts the local MariaDB if it is not running and makes the program's user and database:
# user ixmelor (password ixmelor) may use every database whose name starts with "ixmelor";
# the management program works in the database "ixmelor", tests make their own.
set -euo pipefail
if ! mysqladmin -uroot status >/dev/null 2>&1; then
  service mariadb start >/dev/null 2>&1 || (mysqld_safe >/dev/null 2>&1 &)
  for i in $(seq 1 30); do mysqladmin -uroot status >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -uroot <<'SQL'
CREATE USER IF NOT EXISTS 'ixmelor'@'localhost' IDENTIFIED BY 'ixmelor';
CREATE USER IF NOT EXISTS 'ixmelor'@'127.0.0.1' IDENTIFIED BY 'ixmelor';
GRANT ALL PRIVILEGES ON `ixmelor%`.* TO 'ixmelor'@'localhost';
GRANT ALL PRIVILEGES ON `ixmelor%`.* TO 'ixmelor'@'127.0.0.1';
CREATE DATABASE IF NOT EXISTS ixmelor;
FLUSH PRIVILEGES;
SQL
