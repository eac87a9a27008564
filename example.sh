#!/bin/sh
# Builds the library and starts its example (under Xvfb when no display is set).
set -e
cd "$(dirname "$0")"
dotnet build example/example.csproj -v q -nologo
if [ -n "$DISPLAY" ]; then
    exec mono example/bin/Debug/net48/example.exe
else
    exec xvfb-run -a mono example/bin/Debug/net48/example.exe
fi
