#!/usr/bin/env bash
# Builds and starts the weighing-machine stand-in (a device, not rebuilt here): scale writes
# readings to a pseudo-terminal linked as $1 (default /dev/ttyUSB9); libmodemctl.so is to be
# preloaded into QuanoTro so that Mono's SerialPort can open that line. With --build it only builds.
set -e
cd "$(dirname "$0")"
mkdir -p build
gcc -O2 -o build/scale scale.c
gcc -O2 -shared -fPIC -o build/libmodemctl.so modemctl.c -ldl
[ "${1:-}" = --build ] && exit 0
exec build/scale "$@"
