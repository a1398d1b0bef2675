#!/bin/bash
# Builds everything: the TunyNet library and the SpaceBuilder web assembly into Web/bin, the SQL
# Server stand-in into stubs/SqlServer/bin, and the tests.
set -e
cd "$(dirname "$0")"
dotnet build stubs/SqlServer/SqlServer.csproj -c Release -o stubs/SqlServer/bin -nologo -v q
dotnet build SpaceBuilder/SpaceBuilder.csproj -nologo -v q
dotnet build tests/Tests.csproj -nologo -v q
