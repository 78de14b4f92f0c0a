#!/bin/bash
# Starts VelveDex's MariaDB (its own data directory, on 127.0.0.1) when it is not running,
# and creates the databases on first use.  ./db.sh recreate  drops and creates them anew.
# The port is the one in the service's settings.
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
DATA="${VELVEDEX_DB_DATA:-$ROOT/.data/mariadb}"
SETTINGS="$ROOT/src/VelveDex.WebService/WebService/VelveDex.WebService.xml"
PORT="$(sed -n 's/.*Port=\([0-9]*\).*/\1/p' "$SETTINGS")"
SOCK="$DATA/mariadb.sock"
CLIENT="mariadb --socket=$SOCK -uroot"

if ! mariadb-admin --socket="$SOCK" -uroot ping >/dev/null 2>&1; then
    if [ ! -d "$DATA/mysql" ]; then
        mkdir -p "$DATA"
        mariadb-install-db --datadir="$DATA" --user="$(id -un)" >/dev/null
    fi
    mariadbd --datadir="$DATA" --socket="$SOCK" --port="$PORT" --bind-address=127.0.0.1 \
        --user="$(id -un)" --pid-file="$DATA/mariadb.pid" --log-error="$DATA/error.log" \
        --lower-case-table-names=1 --sql-mode=NO_BACKSLASH_ESCAPES,NO_ENGINE_SUBSTITUTION \
        --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
        --skip-log-bin --max-connections=500 >/dev/null 2>&1 &
    for i in $(seq 1 60); do
        mariadb-admin --socket="$SOCK" -uroot ping >/dev/null 2>&1 && break
        sleep 0.5
    done
fi

if [ "$1" = "recreate" ]; then
    $CLIENT -N -e "SELECT DataBasesName FROM VelveDexSystem.System_DataBasesInfo" 2>/dev/null \
        | while read db; do $CLIENT -e "DROP DATABASE IF EXISTS \`$db\`"; done
    $CLIENT -e "DROP DATABASE IF EXISTS VelveDexSystem"
fi
if ! $CLIENT -e "USE VelveDexSystem" 2>/dev/null; then
    (cd "$ROOT/database" && $CLIENT < create.sql)
fi
