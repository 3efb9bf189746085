#!/bin/bash
# Runs a command (a floor program) so that its SerialPort can open the scale stand-in's pseudo-terminal.
# Usage: stubs/Scale/with-pty-serial.sh mono ButcherClient.exe
dir="$(cd "$(dirname "$0")" && pwd)"
lib="$dir/bin/libptyserial.so"
if [ ! -f "$lib" ] || [ "$dir/ptyserial.c" -nt "$lib" ]; then
    mkdir -p "$dir/bin" && gcc -shared -fPIC -O2 -o "$lib" "$dir/ptyserial.c" -ldl || exit 1
fi
LD_PRELOAD="$lib${LD_PRELOAD:+:$LD_PRELOAD}" exec "$@"
