#!/usr/bin/env bash
# Builds the solution and runs its tests on a local MariaDB, from a clean checkout:
# installs Mono and MariaDB if missing, starts MariaDB if it is not running (and stops it
# again at the end), makes the test user, and runs `dotnet test`.
set -euo pipefail
cd "$(dirname "$0")"

need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v mono-service >/dev/null || need+=(mono-complete)
command -v mysqld >/dev/null || need+=(mariadb-server)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi

started=""
if ! mysqladmin ping --silent 2>/dev/null; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  # The code names its tables in mixed case: MariaDB keeps them case-insensitive, as on Windows.
  printf '[mysqld]\nlower_case_table_names=1\n' > /etc/mysql/mariadb.conf.d/99-spine.cnf
  mysqld_safe --user=mysql >/tmp/spine-mysqld.log 2>&1 &
  for _ in $(seq 1 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
  started=$(cat /run/mysqld/mysqld.pid)
fi
stop_db() { [ -n "$started" ] && kill "$started" 2>/dev/null || true; }
trap stop_db EXIT

mysql -u root <<'SQL'
CREATE USER IF NOT EXISTS 'spine'@'localhost' IDENTIFIED BY 'spine';
CREATE USER IF NOT EXISTS 'spine'@'127.0.0.1' IDENTIFIED BY 'spine';
GRANT ALL PRIVILEGES ON *.* TO 'spine'@'localhost';
GRANT ALL PRIVILEGES ON *.* TO 'spine'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL

out=$(mktemp)
status=0
# The whole solution first: the service tests start the built service exes.
{ dotnet build Spine.sln && dotnet test Spine.sln --no-build "$@"; } 2>&1 | tee "$out" || status=$?
# The closing line in the plain form: "tests: N passed, N failed".
passed=$(grep -oE 'Passed: +[0-9]+' "$out" | awk '{s += $2} END {print s + 0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$out" | awk '{s += $2} END {print s + 0}')
rm -f "$out"
echo "tests: $passed passed, $failed failed"
exit $status
