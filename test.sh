#!/usr/bin/env bash
# Builds the plug-in, the stand-ins and the tests, then runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
for project in stubs/host/host.csproj stubs/dongle/dongle.csproj tests/tests.csproj; do
  dotnet build -nologo -v q "$project"
done
gcc -shared -fPIC -o stubs/dongle/ptyhelper.so stubs/dongle/ptyhelper.c -ldl
preload=$PWD/stubs/dongle/ptyhelper.so
cd tests/bin/Debug/net48
LD_PRELOAD=$preload xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests.dll
