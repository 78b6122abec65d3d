#!/usr/bin/env bash
# Starts the add-in in the example host (stubs/ExcelHost): bash run.sh [book.csv]
# Needs a display; where there is none, run it inside xvfb-run.
set -euo pipefail
cd "$(dirname "$0")"
[ -f out/Excel.exe ] || bash build.sh
export LD_LIBRARY_PATH="$PWD/out/native${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
exec mono out/Excel.exe "$@"
