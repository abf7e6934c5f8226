#!/bin/sh
# Starts BrasaLin against the stand-in timing box: builds, makes a socat pseudo-terminal pair,
# runs the stand-in (optional PRODUCT MODEL passed on) on one end and the window on the other,
# both with the modem-line stand-in, and stops the stand-in and socat when the window closes.
set -e
here=$(cd "$(dirname "$0")" && pwd)
case "$LD_PRELOAD" in
    *modemlines.so*) ;;
    *) exec "$here/with-modem-lines.sh" "$0" "$@" ;;
esac
dotnet build "$here/../BrasaLin.sln" -v quiet -nologo
links=$(mktemp -d)
socat pty,raw,echo=0,link="$links/box0" pty,raw,echo=0,link="$links/brasalin0" &
socat_pid=$!
trap 'kill $box_pid $socat_pid 2>/dev/null; rm -rf "$links"' EXIT
while [ ! -e "$links/box0" ] || [ ! -e "$links/brasalin0" ]; do
    sleep 0.1
done
mono "$here/TboxStandIn/bin/Debug/net48/TboxStandIn.exe" "$links/box0" "$@" &
box_pid=$!
mono "$here/../src/BrasaLin/bin/Debug/net48/BrasaLin.exe" "$links/brasalin0"
