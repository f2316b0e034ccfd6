#!/usr/bin/env bash
# Runs the MinoZo example on the MariaDB database ixmelor_minozo through ODBC. When the database is
# missing it is made from 003's SQL file, with the user "administrator" (password "admin"). The
# data source is a user DSN in a scratch odbc.ini (ODBCINI); the driver is the one the Debian
# package odbc-mariadb registers. Starts under xvfb-run where no display is set.
set -euo pipefail
cd "$(dirname "$0")/../.."
bash scripts/db.sh
if ! mysql -uroot -e "USE ixmelor_minozo" 2>/dev/null; then
  mysql -uroot -e "CREATE DATABASE ixmelor_minozo"
  mysql -uroot ixmelor_minozo < 003_LANRIVEX/sql/MinoZo.sql
  mysql -uroot ixmelor_minozo -e "INSERT INTO tblUsers (userName, userPw) VALUES ('administrator', UPPER(SHA1('admin')))"
fi
export ODBCINI="${TMPDIR:-/tmp}/ixmelor_minozo_odbc.ini"
cat > "$ODBCINI" <<INI
[ixmelor_minozo]
Driver=MariaDB Unicode
Server=localhost
Database=ixmelor_minozo
User=ixmelor
Password=ixmelor
InitStmt=SET sql_mode='MSSQL'
INI
dotnet build examples/MinoZoExample/MinoZoExample.csproj -nologo -v q
exe=examples/MinoZoExample/bin/Debug/net48/MinoZoExample.exe
if [ -n "${DISPLAY:-}" ]; then mono "$exe" "$@"; else xvfb-run -a mono "$exe" "$@"; fi
