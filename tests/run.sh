#!/usr/bin/env bash
# Builds the solution and runs the xunit tests under Mono in a virtual X display;
# ends with the line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build CynoLio.sln -c Release -nologo -v quiet || exit 1
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
result=$(mktemp)
export MONO_IOMAP=all
xvfb-run -a mono "$runner" tests/CynoLio.Tests/bin/Release/net48/CynoLio.Tests.dll -noshadow -nocolor -xml "$result"
rc=$?
passed=$(grep -o 'passed="[0-9]*"' "$result" | head -n 1 | grep -o '[0-9]*')
failed=$(grep -o 'failed="[0-9]*"' "$result" | head -n 1 | grep -o '[0-9]*')
echo "${passed:-0} passed, ${failed:-0} failed"
rm -f "$result"
[ "$rc" -eq 0 ] && [ "${failed:-1}" -eq 0 ]
