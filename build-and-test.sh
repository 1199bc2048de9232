#!/usr/bin/env bash
# Builds every part (the four parts of PCApp, the stand-ins in stubs/, the native stand-ins) and runs all tests.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build PCApp.sln
dotnet test PCApp.sln --no-build --logger "console;verbosity=normal"
