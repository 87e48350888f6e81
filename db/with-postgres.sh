#!/usr/bin/env bash
# Runs a command against a fresh PostgreSQL on 127.0.0.1 with src/schema.sql applied:
#   db/with-postgres.sh CMD...
# The connection string is in QUIZ_DB; the server and its folder are gone when CMD ends.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
bin=$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -n 1 || true)
if [ ! -x "$bin/postgres" ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
    bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
fi
run=()
data=$(mktemp -d)
if [ "$(id -u)" = 0 ]; then
    chown postgres "$data"
    run=(runuser -u postgres --)
fi
trap '"${run[@]}" "$bin/pg_ctl" -D "$data/pg" -m immediate stop >/dev/null 2>&1 || true; rm -rf "$data"' EXIT
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
"${run[@]}" "$bin/initdb" -D "$data/pg" -U quiz -A trust >/dev/null
"${run[@]}" "$bin/pg_ctl" -D "$data/pg" -l "$data/log" -w -o "-c listen_addresses=127.0.0.1 -p $port -k $data" start >/dev/null
"$bin/psql" -h 127.0.0.1 -p "$port" -U quiz -d postgres -qc 'CREATE DATABASE quiz'
"$bin/psql" -h 127.0.0.1 -p "$port" -U quiz -d quiz -q -v ON_ERROR_STOP=1 -f "$root/src/schema.sql"
export QUIZ_DB="Host=127.0.0.1;Port=$port;Username=quiz;Database=quiz"
"$@"
