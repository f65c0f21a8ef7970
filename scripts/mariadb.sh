# Starts a MariaDB server of the project's own (data directory and socket under .data/) on
# 127.0.0.1 and creates the database from database/*.sql when it does not exist yet.
# Sourced by start.sh and test.sh: start_mariadb NAME PORT DATABASE [fresh]
start_mariadb() {
    local name=$1 port=$2 database=$3 fresh=${4:-}
    local dir="$PWD/.data/$name"
    mkdir -p "$dir"
    if [ ! -d "$dir/data/mysql" ]; then
        mariadb-install-db --datadir="$dir/data" --user=root --auth-root-authentication-method=normal >"$dir/install.log" 2>&1
    fi
    if ! mariadb-admin --socket="$dir/mysqld.sock" -uroot ping >/dev/null 2>&1; then
        mariadbd --datadir="$dir/data" --socket="$dir/mysqld.sock" --pid-file="$dir/mysqld.pid" \
            --port="$port" --bind-address=127.0.0.1 --lower_case_table_names=1 --user=root \
            --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
            --log-error="$dir/error.log" >/dev/null 2>&1 &
        for _ in $(seq 1 60); do
            mariadb-admin --socket="$dir/mysqld.sock" -uroot ping >/dev/null 2>&1 && break
            sleep 0.5
        done
    fi
    local sql="mariadb --socket=$dir/mysqld.sock -uroot"
    $sql -e "CREATE USER IF NOT EXISTS 'brivivel'@'127.0.0.1' IDENTIFIED BY 'brivivel'; GRANT ALL ON *.* TO 'brivivel'@'127.0.0.1';"
    if [ -n "$fresh" ]; then
        $sql -e "DROP DATABASE IF EXISTS \`$database\`"
    fi
    if ! $sql -e "USE \`$database\`" >/dev/null 2>&1; then
        $sql -e "CREATE DATABASE \`$database\` DEFAULT CHARACTER SET utf8mb4"
        for f in database/*.sql; do
            [ -e "$f" ] && $sql "$database" <"$f"
        done
    fi
    MARIADB_SOCKET="$dir/mysqld.sock"
}
