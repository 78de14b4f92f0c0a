#!/bin/bash
# Starts VelveDex: MariaDB first (creating the databases on first use), then the program;
# under Xvfb where there is no display.
set -e
cd "$(dirname "$0")"
./db.sh
[ -f bin/VelveDex.exe ] || dotnet build VelveDex.slnx -v q -nologo
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a mono bin/VelveDex.exe
fi
exec mono bin/VelveDex.exe
