#!/usr/bin/env bash
# Builds REStartup and starts it in the Revit stand-in, as Revit starts its add-ins, with the
# platform's server stand-in (stubs/Server, on its sample data) on a free port of 127.0.0.1.
# Usage: ./start.sh [revit-version]   (on an X display; headless: xvfb-run -a ./start.sh)
set -euo pipefail
cd "$(dirname "$0")"
# The code joins paths with backslashes; Mono prints UTF-8 only when the locale says so.
export MONO_IOMAP=all LC_ALL=C.UTF-8
dotnet build REStartup.sln -nologo -v q
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mono stubs/Server/bin/Debug/net48/Server.exe "$port" stubs/Server/data &
server=$!
trap 'kill $server' EXIT
export RESTARTUP_SERVER_URL="http://127.0.0.1:$port"
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
mono stubs/Revit/bin/Debug/net48/Revit.exe src/bin/Debug/net48/REStartup.addin "${1:-2020}"
