#!/usr/bin/env bash
# Installs what a fresh Debian machine lacks, builds QuanoTro and the weighing-machine stand-in,
# starts CUPS with its PDF printer (print preview needs a printer), and runs the tests under Xvfb.
set -uo pipefail
cd "$(dirname "$0")"

packages="mono-runtime mono-devel libmono-system-windows-forms4.0-cil libgdiplus libsqlite3-0 xvfb xauth
  xdg-utils gcc libc6-dev cups printer-driver-cups-pdf"
if ! dpkg -s $packages >/dev/null 2>&1; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq && apt-get install -y -qq $packages >/dev/null || exit 1
fi

pgrep -x cupsd >/dev/null || cupsd
for _ in $(seq 50); do lpstat -r >/dev/null 2>&1 && break; sleep 0.2; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
lpadmin -d PDF

bash stubs/scale/run.sh --build || exit 1

log=$(mktemp)
LD_PRELOAD="$PWD/stubs/scale/build/libmodemctl.so" xvfb-run -a -s '-screen 0 1280x800x24' \
  dotnet test tests/QuanoTro.Tests 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+).*/\2 passed, \1 failed/p' "$log" | tail -1
rm -f "$log"
exit "$rc"
