#!/bin/bash
# Fills bin/ of each web folder (web/*/ with a Web.config) with the Release output of the projects in
# Quasalia.slnx that the web program loads, their NuGet dependencies included.
set -e
cd "$(dirname "$0")/.."
projects=$(grep -o 'Path="[^"]*\.csproj"' Quasalia.slnx | cut -d'"' -f2 |
    grep -E '^(00[123579]_|01[056]_|stubs/Forks/)')
for app in web/*/; do
    [ -f "$app/Web.config" ] || continue
    rm -rf "$app/bin" && mkdir "$app/bin"
    for p in $projects; do cp -a "$(dirname "$p")/bin/Release/." "$app/bin/"; done
done
