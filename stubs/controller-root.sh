#!/usr/bin/env bash
# Stand-in for the controller's own file system. Runs the given command in a private mount and
# host-name namespace where /etc, /usr/share and /root are scratch copies of this machine's
# (overlays whose changes go to a scratch folder), with the controller's files from
# stubs/controller/ laid over them. The Linux layer (012) reads and writes its network, hosts,
# Apache and backup files at those fixed paths, so nothing it writes reaches this machine.
# The scratch folder is $IXMELOR_CONTROLLER_ROOT (kept between runs), else a new temporary one.
# Where no namespace can be made, the command runs without the copies (a warning says so) and the
# tests that need them fail with that reason.
set -euo pipefail
seed="$(cd "$(dirname "$0")" && pwd)/controller"
root="${IXMELOR_CONTROLLER_ROOT:-}"
if [ -z "$root" ]; then root=$(mktemp -d); trap 'rm -rf "$root"' EXIT; fi
if ! unshare -m -u true 2>/dev/null; then
  echo "controller-root: no private mount namespace here; running without the controller's files" >&2
  "$@"; exit
fi
unshare -m -u --propagation private bash -c '
  set -e; root=$1 seed=$2; shift 2
  fresh=$([ -d "$root/upper" ] || echo yes)
  for d in /etc /usr/share /root; do
    mkdir -p "$root/upper$d" "$root/work$d"
    command -p mount -t overlay overlay -o "lowerdir=$d,upperdir=$root/upper$d,workdir=$root/work$d" "$d"
  done
  if [ -n "$fresh" ]; then cp -r "$seed/." /; fi
  exec "$@"' controller-root "$root" "$seed" "$@"
