#!/usr/bin/env bash
# Builds REStartup and starts it in the Revit stand-in, as Revit starts its add-ins.
# Usage: ./start.sh [revit-version]   (on an X display; headless: xvfb-run -a ./start.sh)
set -euo pipefail
cd "$(dirname "$0")"
# The code joins paths with backslashes; Mono prints UTF-8 only when the locale says so.
export MONO_IOMAP=all LC_ALL=C.UTF-8
dotnet build REStartup.sln -nologo -v q
mono stubs/Revit/bin/Debug/net48/Revit.exe src/bin/Debug/net48/REStartup.addin "${1:-2020}"
