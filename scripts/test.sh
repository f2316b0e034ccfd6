#!/usr/bin/env bash
# Builds every part in the solution and runs all the tests under mono (in a virtual display).
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
bash scripts/db.sh
# the controller's operating-system commands answer from stand-ins (stubs/bin) here, and its fixed
# file paths (/etc, /usr/share, /root) are scratch copies (stubs/controller-root.sh)
export PATH="$PWD/stubs/bin:$PATH"
dotnet build Ixmelor.sln -c Debug -nologo -v q
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a bash stubs/controller-root.sh mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none "$@"
