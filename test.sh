#!/bin/sh
# Builds everything and runs all tests under Xvfb with xunit's console runner under Mono.
# The printing tests need the PDF printer (see README.md).
set -e
cd "$(dirname "$0")"
dotnet build example/example.csproj -v q -nologo
dotnet build tests/tests.csproj -v q -nologo
out=tests/bin/Debug/net48
# Started from the test output folder, the runner makes it Application.StartupPath, where tb/ is.
cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/* "$out"/
cd "$out"
if [ -n "$DISPLAY" ]; then
    mono xunit.console.exe tests.dll -parallel none "$@"
else
    xvfb-run -a mono xunit.console.exe tests.dll -parallel none "$@"
fi
