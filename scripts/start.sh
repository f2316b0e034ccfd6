#!/usr/bin/env bash
# Builds everything; starts the management program (005) once it builds.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
bash scripts/db.sh
# the controller's operating-system commands answer from stand-ins (stubs/bin) here, and its fixed
# file paths (/etc, /usr/share, /root) are scratch copies (stubs/controller-root.sh)
export PATH="$PWD/stubs/bin:$PATH"
dotnet build Ixmelor.sln -c Debug -nologo -v q
exe=005_IxmelorDoucheSysteemManagement/bin/Debug/net48/IxmelorDoucheSysteemManagement.exe
if [ ! -f "$exe" ]; then echo "The management program (005) is not in the build yet."; exit 0; fi
if [ -z "${DISPLAY:-}" ]; then exec xvfb-run -a bash stubs/controller-root.sh mono "$exe" "$@"; else exec bash stubs/controller-root.sh mono "$exe" "$@"; fi
