#!/bin/bash
# Installs every Debian package that building, starting and testing the project need.
# Idempotent: when all are present it only checks and returns.
set -e
PACKAGES="mono-complete mono-fastcgi-server4 nginx-light xvfb xauth fonts-wqy-zenhei libsqlite3-0 imagemagick gcc libc6-dev python3"
missing=""
for p in $PACKAGES; do
    dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing="$missing $p"
done
if [ -n "$missing" ]; then
    echo "installing:$missing"
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq
    apt-get install -y -qq --no-install-recommends $missing >/dev/null
fi
