#!/bin/bash
# Builds everything and runs all tests under Mono (under Xvfb, for the tests that open forms).
# Prints "N passed, N failed" and exits non-zero when the build or a test fails.
set -o pipefail
cd "$(dirname "$0")"
bash install.sh || exit 1
dotnet build Quasalia.slnx -c Release -nologo -v q || exit 1
bash web/fill-bin.sh || exit 1
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
RESULTS=tests/results
# Runs a command on a display of its own: Xvfb picks a free display number itself and names it once it is ready
# (-displayfd), so runs side by side never share one; it does not reset when a client closes its connection
# (-noreset), which would leave a window in which the next connection is refused ("Could not open display").
own_display() {
    local number xvfb rc
    number=$(mktemp)
    Xvfb -displayfd 3 -screen 0 1280x1024x24 -nolisten tcp -noreset 3>"$number" 2>/dev/null &
    xvfb=$!
    until [ -s "$number" ]; do kill -0 $xvfb 2>/dev/null || { rm -f "$number"; return 1; }; sleep 0.1; done
    DISPLAY=:$(cat "$number") "$@"
    rc=$?
    kill $xvfb; wait $xvfb 2>/dev/null; rm -f "$number"
    return $rc
}
rm -rf "$RESULTS" && mkdir -p "$RESULTS"
status=0
for dll in tests/*/bin/Release/*.Tests.dll; do
    name=$(basename "$dll" .dll)
    # The runner runs from beside the tests, so that the stations find their files at Application.StartupPath;
    # the scale stand-in's pseudo-terminals open as serial ports (stubs/Scale/with-pty-serial.sh).
    cp -n "$(dirname "$RUNNER")"/* "$(dirname "$dll")"/
    own_display stubs/Scale/with-pty-serial.sh mono "$(dirname "$dll")/xunit.console.exe" "$dll" -xml "$RESULTS/$name.xml" -parallel none -noappdomain || status=1
done
python3 - "$RESULTS" <<'PY'
import glob, sys, xml.etree.ElementTree as ET
passed = failed = skipped = 0
for f in glob.glob(sys.argv[1] + '/*.xml'):
    for a in ET.parse(f).getroot().iter('assembly'):
        passed += int(a.get('passed', 0)); failed += int(a.get('failed', 0)) + int(a.get('errors', 0)); skipped += int(a.get('skipped', 0))
print('%d passed, %d failed, %d skipped' % (passed, failed, skipped))
sys.exit(1 if failed or not passed else 0)
PY
[ $? -ne 0 ] && status=1
exit $status
