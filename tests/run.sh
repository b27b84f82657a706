#!/usr/bin/env bash
# Builds the solution and runs the tests with Mono under Xvfb; extra arguments go to the runner.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build Performer.slnx -nologo -v q
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
	tests/Performer.Tests/bin/Debug/net48/Performer.Tests.dll -parallel none "$@"
