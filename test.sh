#!/bin/bash
# Builds everything, starts the site (start.sh) and runs the tests against it under Mono.
set -e
export MONO_IOMAP=all
cd "$(dirname "$0")"
./build.sh
./start.sh
PACKAGES=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
mono "$PACKAGES/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Tests.dll -parallel none "$@"
