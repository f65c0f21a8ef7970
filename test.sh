#!/usr/bin/env bash
# Builds everything, starts MariaDB (making its databases anew) and the site, and runs the tests
# under Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
mkdir -p .data
. scripts/mariadb.sh
dotnet build Brivivel.sln -nologo -v q -clp:ErrorsOnly
# The start's MariaDB, with the site's database made anew and one for the tests of Core.
start_mariadb mariadb "${BRIVIVEL_DB_PORT:-3307}" brivivel fresh
start_mariadb mariadb "${BRIVIVEL_DB_PORT:-3307}" brivivel_test fresh
trap 'kill $(jobs -p) 2>/dev/null || true; mariadb-admin --socket="$MARIADB_SOCKET" -uroot shutdown >/dev/null 2>&1 || true' EXIT
# The site as start.sh starts it, for the tests over HTTP (tests/Brivivel.Tests/App.config names the ports).
# The communication server as start.sh starts it, asking the test site for member lists.
mono Brivivel.Web/bin/Brivivel.CommunicationServer.Host.exe http://127.0.0.1:8090/ >.data/communication-server.log 2>&1 &
. scripts/site.sh
start_site 8090 9010
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')
set +e
# Bounded: a thread that the tests leave running must not keep the runner from ending after its summary.
timeout 1200 mono "${packages%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/Brivivel.Tests/bin/Brivivel.Tests.dll -noshadow 2>&1 | tee .data/test.log
set -e
summary=$(grep -E "Total: [0-9]+" .data/test.log | tail -n 1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
if [ -z "$summary" ]; then
    echo "0 passed, 1 failed"
    exit 1
fi
echo "$((total - failed - errors - skipped)) passed, $((failed + errors)) failed"
[ "$((failed + errors))" -eq 0 ]
