#!/bin/bash
# Builds everything and runs every test (on freshly created databases, under Xvfb).
set -e
cd "$(dirname "$0")"
./db.sh recreate
dotnet build VelveDex.slnx -v q -nologo
export MONO_IOMAP=all
# The runner runs from bin/, so that the program's folder (Application.StartupPath) is bin/ as for VelveDex.exe.
cp ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/{xunit.console.exe,xunit.console.exe.config,xunit.runner.*.dll} bin/
set +e
xvfb-run -a mono bin/xunit.console.exe bin/VelveDex.Tests.dll -noshadow -xml bin/TestResults.xml
status=$?
set -e
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("bin/TestResults.xml").getroot().find("assembly")
print(f"{a.get('passed')} passed, {a.get('failed')} failed")
PY
exit $status
