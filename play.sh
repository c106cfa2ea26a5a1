#!/usr/bin/env bash
# Starts the server stand-in and the player with the three address settings pointing at it.
# The player reads its commands from standard input; the server's lines (requests, SMS) go to server.log.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${PORT:-18080}"
dotnet build stubs/Server -nologo -v q > /dev/null
dotnet build stubs/Player -nologo -v q > /dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$PORT" > server.log 2>&1 &
SERVER=$!
trap 'kill $SERVER 2> /dev/null' EXIT
until grep -q "stand-in server" server.log 2> /dev/null; do sleep 0.2; done
export FENRARA_SERVER_URL="http://127.0.0.1:$PORT/FenraRa/"
export FENRARA_ACTIVATION_URL="http://127.0.0.1:$PORT/index.php"
export FENRARA_SMS_URL="http://127.0.0.1:$PORT/v5/tlssmssvr/sendsms"
export PERSISTENT_DATA_PATH="${PERSISTENT_DATA_PATH:-$HOME/.fenrara}"
dotnet stubs/Player/bin/Debug/net10.0/Player.dll
