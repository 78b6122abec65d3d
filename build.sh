#!/usr/bin/env bash
# Restores and builds the solution (net48, run under Mono) and the Win32 stand-in (stubs/Win32, C).
set -euo pipefail
cd "$(dirname "$0")"
if [ -f stubs/Win32/build.sh ]; then bash stubs/Win32/build.sh out/native; fi
dotnet build ObroVik.sln -nologo -v q -clp:NoSummary "$@"
