#!/usr/bin/env bash
# Builds every part in the solution and runs all the tests under mono (in a virtual display).
set -euo pipefail
cd "$(dirname "$0")/.."
source scripts/env.sh
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
# the whole disinfection run (trait Run=Whole, README) is left out unless a filter is given
filter=("$@"); [ $# -gt 0 ] || filter=(-notrait Run=Whole)
log=$(mktemp)
set +e
LD_PRELOAD="$PWD/stubs/ptyshim/libptyshim.so" xvfb-run -a bash stubs/controller-root.sh mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none "${filter[@]}" | tee "$log"
rc=${PIPESTATUS[0]}
set -e
# closing line: N passed, N failed
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
  awk '{ print "tests: " ($1 - $2 - $3 - $4) " passed, " ($2 + $3) " failed" }'
rm -f "$log"
exit "$rc"
