#!/usr/bin/env bash
# Installs what is missing, builds, starts the stand-ins in stubs/ and runs all the tests under Xvfb.
cd "$(dirname "$0")"
source stubs/stand-ins.sh
install_deps
start_stand_ins || exit 1
trap stop_stand_ins EXIT
xvfb-run -a -s "-screen 0 1280x800x24" dotnet test BelraDex.sln 2>&1 | tee stubs/.run/test.log | grep -vE "warning CS|^\s*$"
status=${PIPESTATUS[0]}
summary=$(grep -oE "Failed: +[0-9]+, Passed: +[0-9]+" stubs/.run/test.log | tail -1)
[ -n "$summary" ] || { echo "0 passed, 1 failed"; exit 1; }
echo "$summary" | sed -E 's/Failed: +([0-9]+), Passed: +([0-9]+)/\2 passed, \1 failed/'
exit "$status"
