#!/usr/bin/env bash
# Builds the native stand-ins under stubs/ from their C sources (needs gcc):
#   stubs/ptyshim/libptyshim.so    LD_PRELOAD shim: Mono's SerialPort opens pseudo-terminals
#   stubs/rasapi32/librasapi32.so  rasapi32.dll (dial-up) stand-in, found through LD_LIBRARY_PATH
set -euo pipefail
cd "$(dirname "$0")/.."
for src in stubs/ptyshim/ptyshim.c stubs/rasapi32/rasapi32.c; do
  out="$(dirname "$src")/lib$(basename "$src" .c).so"
  if [ ! -f "$out" ] || [ "$src" -nt "$out" ]; then
    gcc -shared -fPIC -O2 -Wall -o "$out" "$src" -ldl -lpthread
  fi
done
