# Sourced by the stand-ins in stubs/bin: appends "time command arguments" to
# ixmelor-commands.log in the folder $IXMELOR_STUB_DIR (default /tmp), where they also keep state.
stub_dir="${IXMELOR_STUB_DIR:-/tmp}"
mkdir -p "$stub_dir"
printf '%(%F %T)T %s %s\n' -1 "${0##*/}" "$*" >> "$stub_dir/ixmelor-commands.log"
