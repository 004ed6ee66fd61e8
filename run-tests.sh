#!/usr/bin/env bash
# Builds everything and runs the xunit tests under Mono with an X display (Xvfb when none is set).
# The last line is "P passed, F failed"; exits non-zero when a test failed or none ran.
set -u
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q || exit 1
xvfb_pid=""
if [ -z "${DISPLAY:-}" ]; then
    export DISPLAY=:97
    Xvfb "$DISPLAY" -screen 0 1280x1024x24 >/dev/null 2>&1 &
    xvfb_pid=$!
    sleep 1
fi
export MONO_IOMAP=all
export MONO_HELP_VIEWER="$PWD/stubs/Host/help-viewer"
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
(cd tests/bin/Debug/net48 && timeout 1500 mono "$runner" Tests.dll -noappdomain "$@") 2>&1 | tee "$out"
[ -n "$xvfb_pid" ] && kill "$xvfb_pid"
line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" "$out" | tail -n 1)
rm -f "$out"
total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
total=${total:-0}; errors=${errors:-0}; failed=${failed:-0}; skipped=${skipped:-0}
failed=$((failed + errors))
passed=$((total - failed - skipped))
echo "$passed passed, $failed failed"
[ "$total" -gt 0 ] && [ "$failed" -eq 0 ]
