#!/bin/bash
# Starts the web program: builds, fills the web folders' bin/, then mono's FastCGI server and nginx on 127.0.0.1.
# MainSystem (web/MainSystem) is served at /B2/, every other web/<Name>/ with a Web.config at /B2/O/<Name>/.
set -e
cd "$(dirname "$0")/.."
bash install.sh
dotnet build Quasalia.slnx -c Release -nologo -v q
bash web/fill-bin.sh
bash web/stop.sh >/dev/null
RUN=$PWD/web/run
mkdir -p "$RUN/logs" "$RUN/temp"
apps=/B2/:$PWD/web/MainSystem/
for d in web/*/; do
    n=$(basename "$d")
    [ "$n" != MainSystem ] && [ -f "$d/Web.config" ] && apps="$apps,/B2/O/$n/:$PWD/$d"
done
MONO_ASPNET_WEBCONFIG_CACHESIZE=2000 setsid fastcgi-mono-server4 --applications="$apps" \
    --socket=tcp:127.0.0.1:9089 --logfile="$RUN/logs/fastcgi.log" </dev/null >"$RUN/logs/fastcgi.out" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
for i in $(seq 50); do (echo >/dev/tcp/127.0.0.1/9089) 2>/dev/null && break; sleep 0.2; done
nginx -p "$RUN/" -c "$PWD/web/nginx.conf" -e logs/error.log
echo "web program: http://127.0.0.1:8089/B2/ (logs in web/run/logs; stop with: bash web/stop.sh)"
