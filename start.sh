#!/usr/bin/env bash
# Builds BelraDex POS and starts it against the local stand-ins in stubs/, under the current
# DISPLAY or else under Xvfb.
set -e
cd "$(dirname "$0")"
source stubs/stand-ins.sh
# Amounts show in dollars where the machine has no locale of its own.
case "${LANG:-C}" in C|C.*|POSIX) export LANG=en_US.UTF-8 ;; esac
install_deps
dotnet build src -v q -nologo >/dev/null
OUT=src/bin/Debug/net48
write_appsettings "$OUT"
start_stand_ins
trap stop_stand_ins EXIT
cd "$OUT"
if [ -n "$DISPLAY" ]; then
    mono BelraDex.Desktop.POS.exe
else
    xvfb-run -a -s "-screen 0 1280x800x24" mono BelraDex.Desktop.POS.exe
fi
