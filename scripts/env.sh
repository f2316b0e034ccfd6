# Sourced by test.sh and start.sh from the project root: the database, the stand-ins and the build.
export MONO_IOMAP=all
bash scripts/db.sh
# the activation (licence) server answers from its stand-in, which refuses every request
python3 stubs/activation-server.py
# the controller's operating-system commands answer from stand-ins (stubs/bin) here, and its fixed
# file paths (/etc, /usr/share, /root) are scratch copies (stubs/controller-root.sh)
export PATH="$PWD/stubs/bin:$PATH"
# native stand-ins (scripts/natives.sh): rasapi32 for dial-up, the pty shim for serial pairs
bash scripts/natives.sh
export LD_LIBRARY_PATH="$PWD/stubs/rasapi32${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
dotnet build Ixmelor.sln -c Debug -nologo -v q
