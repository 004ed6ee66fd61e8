#!/usr/bin/env bash
# Starts the plug-in in the host stand-in on the current DISPLAY.
# Usage: ./start.sh [--results FILE] [--simulated]
set -u
here="$(cd "$(dirname "$0")" && pwd)"
exe="$here/stubs/Host/bin/Debug/net48/Host.exe"
if [ ! -f "$exe" ] || [ -n "$(find "$here/src" "$here/stubs" -newer "$exe" \( -name '*.cs' -o -name '*.resx' -o -name '*.csproj' -o -name '*.txt' -o -name '*.set' \) 2>/dev/null | head -n 1)" ]; then
    dotnet build "$here/stubs/Host/Host.csproj" -nologo -v q || exit 1
fi
export MONO_IOMAP=all
export MONO_HELP_VIEWER="$here/stubs/Host/help-viewer"
exec mono "$exe" "$@"
