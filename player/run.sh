#!/usr/bin/env bash
# Starts the game-centre stand-in on port 8765 and the player together; standard input goes to
# the player (type commands, or pipe a file: player/run.sh < commands.txt). The server's output
# goes to player/bin/server.log and the game's Debug log to player/bin/player.log.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/ZennotixServer/ZennotixServer.csproj -nologo -v q > /dev/null
dotnet build player/Player.csproj -nologo -v q > /dev/null
mkdir -p player/bin
dotnet run --no-build --project stubs/ZennotixServer -- 8765 > player/bin/server.log 2>&1 &
server=$!
trap 'pkill -TERM -P $server 2>/dev/null; kill $server 2>/dev/null; wait $server 2>/dev/null || true' EXIT
for i in $(seq 100); do
	(echo > /dev/tcp/127.0.0.1/8765) 2>/dev/null && break
	sleep 0.1
done
dotnet run --no-build --project player -- "$@" 2>> player/bin/player.log
