#!/usr/bin/env bash
# Builds everything, starts MariaDB and the SQL Server stand-in (stubs/start.sh), runs all tests
# under Mono with a display from xvfb-run, then stops the stand-in it started.
set -e
cd "$(dirname "$0")/.."
dotnet build -v q -nologo
pid=$(bash stubs/start.sh)
trap '[ -z "$pid" ] || kill $pid' EXIT
packages=$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: //')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll
