#!/usr/bin/env bash
# Builds everything; starts the management program (005) once it builds.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
bash scripts/db.sh
# the controller's operating-system commands answer from stand-ins (stubs/bin) here, and its fixed
# file paths (/etc, /usr/share, /root) are scratch copies (stubs/controller-root.sh)
export PATH="$PWD/stubs/bin:$PATH"
# native stand-ins (scripts/natives.sh): rasapi32 for dial-up, the pty shim for serial pairs
bash scripts/natives.sh
export LD_LIBRARY_PATH="$PWD/stubs/rasapi32${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
dotnet build Ixmelor.sln -c Debug -nologo -v q
exe=005_IxmelorDoucheSysteemManagement/bin/Debug/net48/IxmelorDoucheSysteemManagement.exe
if [ ! -f "$exe" ]; then echo "The management program (005) is not in the build yet."; exit 0; fi
# the pty shim lets serial ports open on pseudo-terminals (stubs/ptyshim)
export LD_PRELOAD="$PWD/stubs/ptyshim/libptyshim.so"
if [ -z "${DISPLAY:-}" ]; then exec xvfb-run -a bash stubs/controller-root.sh mono "$exe" "$@"; else exec bash stubs/controller-root.sh mono "$exe" "$@"; fi
