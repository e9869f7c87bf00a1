#!/usr/bin/env bash
# Starts the game: the servers' stand-ins in the background (if not already up), the settings that
# keep every run on this machine, then the host on scene Splash (or --scene NAME).
# Another player on this machine: PLAYERPREFS_FILE=run/player2.json bash host/start.sh
set -euo pipefail
cd "$(dirname "$0")/.."
mkdir -p run
port=${SERVERS_HTTP_PORT:-8790}
bash host/hosts-line.sh
dotnet build host/Host.csproj -nologo -v q > run/build.log
dotnet build stubs/Servers/Servers.csproj -nologo -v q >> run/build.log
if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    : > run/servers.log
    nohup dotnet stubs/Servers/bin/Debug/net10.0/Servers.dll --http "$port" > run/servers.log 2>&1 &
    until grep -q "servers ready" run/servers.log; do sleep 0.2; done
fi
export HTTP_PROXY="http://127.0.0.1:$port"
export PLAYERPREFS_FILE="${PLAYERPREFS_FILE:-$PWD/run/PlayerPrefs.json}"
echo "Commands: call Component.Method [arg] | click NAME | type NAME TEXT | set NAME VALUE | doubletap NAME | pinch NAME AMOUNT | pointer X Y | wait SECONDS | show [NAME] | quit"
exec dotnet host/bin/Debug/net10.0/Host.dll "$@" 2> "${PLAYERPREFS_FILE%.json}.log"
