#!/usr/bin/env bash
# Starts the game's server stand-in on a free loopback port, starts the game (host/) pointed at it
# through http_proxy, and stops the stand-in afterwards. The game's exit code is this script's.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -v q -nologo stubs/GameServer >/dev/null
dotnet build -v q -nologo host >/dev/null
log=$(mktemp)
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port 0 >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
for _ in $(seq 100); do grep -q "listening on" "$log" && break; sleep 0.2; done
url=$(grep -o "http://127.0.0.1:[0-9]*/" "$log" | head -1)
export GAME_DATA_PATH=${GAME_DATA_PATH:-$(pwd)/.game-data}
http_proxy=$url dotnet host/bin/Debug/net10.0/Host.dll 2>>"${GAME_LOG:-/dev/null}"
