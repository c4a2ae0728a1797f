#!/usr/bin/env bash
# Starts the server stand-in (stubs/OGServer) in the background, then the game's host, which reads
# commands from standard input; the server is stopped when the host quits.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/OGServer/OGServer.csproj -nologo -v q
server="${OG_SERVER:-http://127.0.0.1:5055}"
dotnet stubs/OGServer/bin/Debug/net10.0/OGServer.dll --port "${server##*:}" &
server_pid=$!
trap 'kill $server_pid' EXIT
dotnet build example/Example.csproj -nologo -v q
dotnet example/bin/Debug/net10.0/Example.dll
