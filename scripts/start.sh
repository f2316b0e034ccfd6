#!/usr/bin/env bash
# Builds everything; starts MariaDB and the activation stand-in if they are not running, then the
# management program (005).
set -euo pipefail
cd "$(dirname "$0")/.."
source scripts/env.sh
exe=005_IxmelorDoucheSysteemManagement/bin/Debug/net48/IxmelorDoucheSysteemManagement.exe
if [ ! -f "$exe" ]; then echo "The management program (005) is not in the build yet."; exit 0; fi
# the RS-485 bus is a pseudo-terminal pair here: Verbinding > /dev/ttyUSB485 opens one end, where
# no unit answers
if [ ! -e /dev/ttyUSB485 ]; then
  rm -f /dev/ttyUSB485
  socat pty,raw,echo=0,link=/dev/ttyUSB485 pty,raw,echo=0,link=/tmp/ttyUSB485-bus </dev/null >/dev/null 2>&1 &
fi
# the pty shim lets serial ports open on pseudo-terminals (stubs/ptyshim)
export LD_PRELOAD="$PWD/stubs/ptyshim/libptyshim.so"
# the SMTP stand-in for the controller's notifications (python3-aiosmtpd); the database's SMTP
# settings point at it where none are set (the setting table exists from the program's first start)
mail_dir=${IXMELOR_MAIL_DIR:-/tmp/ixmelor-mail}
/usr/bin/aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$mail_dir" & smtp=$!
trap 'kill $smtp' EXIT
/usr/bin/mysql -uroot ixmelor -e "INSERT IGNORE INTO setting (Id,Value) VALUES (8,'127.0.0.1'),(10,'2525')" 2>/dev/null || true
if [ -z "${DISPLAY:-}" ]; then xvfb-run -a bash stubs/controller-root.sh mono "$exe" "$@"; else bash stubs/controller-root.sh mono "$exe" "$@"; fi
