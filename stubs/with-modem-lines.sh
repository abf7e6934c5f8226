#!/bin/sh
# Runs the command it is given with the stand-in for the modem lines (modemlines.c) preloaded,
# under xvfb-run -a when there is no DISPLAY.
set -e
here=$(cd "$(dirname "$0")" && pwd)
gcc -shared -fPIC -O2 -o "$here/modemlines.so" "$here/modemlines.c" -ldl
export LD_PRELOAD="$here/modemlines.so${LD_PRELOAD:+:$LD_PRELOAD}"
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a "$@"
fi
exec "$@"
