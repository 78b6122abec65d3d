#!/usr/bin/env bash
# Builds, then runs the xunit tests under Mono inside xvfb-run.
set -euo pipefail
cd "$(dirname "$0")"
bash build.sh
export LD_LIBRARY_PATH="$PWD/out/native${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')
runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/bin/ObroVik.Tests.dll -parallel none "$@"
