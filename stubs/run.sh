#!/usr/bin/env bash
# Starts the stand-ins on 127.0.0.1 - MariaDB (port 13306, sql_mode=MSSQL, seeded from database.sql)
# and the stand-in server (port 5187: sign-in, accounting service and query proxy) - then runs the
# given command while they are up, and ends them when it ends. Exits with the command's status.
#   stubs/run.sh <command> [arguments...]
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
run="$(mktemp -d)"
user="$(id -un)"
server_pid=""

stop() {
    [ -n "$server_pid" ] && kill "$server_pid" 2>/dev/null && wait "$server_pid" 2>/dev/null || true
    [ -S "$run/mysql.sock" ] && mariadb-admin --no-defaults --socket="$run/mysql.sock" -uroot shutdown 2>/dev/null || true
    rm -rf "$run"
}
trap stop EXIT

for port in 13306 5187; do
    if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
        echo "run.sh: port $port on 127.0.0.1 is in use; are the stand-ins already up?" >&2
        exit 1
    fi
done

dotnet build -nologo -v q "$here/Server" >"$run/build.log" || { cat "$run/build.log" >&2; exit 1; }

mariadb-install-db --no-defaults --datadir="$run/data" --user="$user" --auth-root-authentication-method=normal \
    --skip-test-db >"$run/install.log" 2>&1 || { cat "$run/install.log" >&2; exit 1; }
mariadbd --no-defaults --datadir="$run/data" --socket="$run/mysql.sock" --pid-file="$run/mysql.pid" \
    --port=13306 --bind-address=127.0.0.1 --sql-mode=MSSQL --character-set-server=utf8mb4 --user="$user" >"$run/mariadb.log" 2>&1 &
for _ in $(seq 60); do
    mariadb-admin --no-defaults --socket="$run/mysql.sock" -uroot ping >/dev/null 2>&1 && break
    sleep 0.5
done
mariadb --no-defaults --socket="$run/mysql.sock" -uroot --default-character-set=utf8mb4 <"$here/database.sql"

dotnet "$here/Server/bin/Debug/net10.0/Stubs.dll" --urls http://127.0.0.1:5187 --Data "$here/subscriptions.json" \
    >"$run/server.log" 2>&1 &
server_pid=$!
for _ in $(seq 60); do
    curl -s -o /dev/null http://127.0.0.1:5187/device && break
    sleep 0.5
done

set +e
"$@"
status=$?
exit $status
