#!/usr/bin/env bash
# Builds the Win32 stand-in: each stubs/Win32/<dll>.c becomes <outdir>/lib<dll>.so (bash stubs/Win32/build.sh out/native).
set -euo pipefail
out=${1:-out/native}
src=$(dirname "$0")
mkdir -p "$out"
for c in "$src"/*.c; do
  gcc -shared -fPIC -O2 -Wall -o "$out/lib$(basename "$c" .c).so" "$c"
done
# Mono looks for lib<name as written>.so: the DLL names the code spells otherwise than in lower case
ln -sf libuser32.so "$out/libUser32.so"
# Mono's global config sends gdi32.dll to libgdiplus and all kernel32.dll calls to Mono itself; the
# <assembly>.dll.config files map them back here for the assemblies that import them (beside the assemblies, in out/)
cp "$src"/*.dll.config "$out/.."
