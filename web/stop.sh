#!/bin/bash
# Stops the nginx and FastCGI server that web/start.sh started.
cd "$(dirname "$0")"
RUN=$PWD/run
if [ -f "$RUN/nginx.pid" ]; then
    nginx -p "$RUN/" -c "$PWD/nginx.conf" -e logs/error.log -s quit
    for i in $(seq 50); do [ -f "$RUN/nginx.pid" ] || break; sleep 0.2; done
fi
if [ -f "$RUN/fastcgi.pid" ]; then
    pid=$(cat "$RUN/fastcgi.pid")
    grep -qs fastcgi-mono-server4 "/proc/$pid/cmdline" && kill "$pid"
    for i in $(seq 50); do [ -d "/proc/$pid" ] || break; sleep 0.2; done
    rm -f "$RUN/fastcgi.pid"
fi
echo "web program stopped"
