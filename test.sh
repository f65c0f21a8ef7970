#!/usr/bin/env bash
# Builds everything and runs the tests under Mono against a MariaDB of its own.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
mkdir -p .data
. scripts/mariadb.sh
start_mariadb test-mariadb "${BRIVIVEL_TEST_DB_PORT:-3317}" brivivel_test fresh
trap 'mariadb-admin --socket="$MARIADB_SOCKET" -uroot shutdown >/dev/null 2>&1' EXIT
export BRIVIVEL_TEST_CONNECTION="Server=127.0.0.1;Port=${BRIVIVEL_TEST_DB_PORT:-3317};Database=brivivel_test;User ID=brivivel;Password=brivivel;CharSet=utf8mb4"

dotnet build Brivivel.sln -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')
set +e
mono "${packages%/}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/Brivivel.Tests/bin/Brivivel.Tests.dll -noshadow 2>&1 | tee .data/test.log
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
