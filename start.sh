#!/usr/bin/env bash
# Builds when needed, starts MariaDB, the communication server and the site (fastcgi-mono-server4
# behind nginx), prints their addresses and runs until stopped (Ctrl-C stops everything it started).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
mkdir -p .data
bin=Brivivel.Web/bin
if [ ! -f "$bin/Brivivel.CommunicationServer.Host.exe" ] || [ -n "$(find . -name '*.cs' -newer "$bin/Brivivel.CommunicationServer.Host.exe" -not -path './.data/*' | head -n 1)" ]; then
    dotnet build Brivivel.sln -nologo -v q -clp:ErrorsOnly
fi
. scripts/mariadb.sh
start_mariadb mariadb "${BRIVIVEL_DB_PORT:-3307}" brivivel

trap 'kill $(jobs -p) 2>/dev/null || true; mariadb-admin --socket="$MARIADB_SOCKET" -uroot shutdown 2>/dev/null || true' EXIT
mono "$bin/Brivivel.CommunicationServer.Host.exe" >.data/communication-server.log 2>&1 &
sleep 1

port=${PORT:-8080}
. scripts/site.sh
start_site "$port" "${BRIVIVEL_FASTCGI_PORT:-9000}"

echo "MariaDB:              127.0.0.1:${BRIVIVEL_DB_PORT:-3307} (database brivivel, user brivivel)"
echo "Communication server: 127.0.0.1:$(grep -o 'CommunicationServerPort" value="[0-9]*' "$bin/Brivivel.CommunicationServer.Host.exe.config" | grep -o '[0-9]*$') (log: .data/communication-server.log)"
echo "Site:                 http://127.0.0.1:$port/ (log: .data/site.log, Brivivel.Web/App_Data/Logs)"
echo "Administrator:        admin / Admin@123"
wait
