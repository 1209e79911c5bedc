#!/usr/bin/env bash
# Sets MariaDB up and starts it, then creates the shared database and the databases of each group code given (default 0001).
set -euo pipefail
cd "$(dirname "$0")/.."
# table names in mixed case; no strict mode, as the queries compare dates with numbers inside CREATE TABLE ... SELECT;
# events on for the WhatsApp stand-in's day tables
conf=/etc/mysql/mariadb.conf.d/90-backend.cnf
want=$'[mysqld]\nlower_case_table_names=1\nsql_mode=NO_ENGINE_SUBSTITUTION\nevent_scheduler=ON'
if [ "$(cat "$conf" 2>/dev/null)" != "$want" ]; then
  echo "$want" > "$conf"
  service mariadb stop >/dev/null 2>&1 || true
fi
mariadb-admin -uroot ping >/dev/null 2>&1 || service mariadb start
for host in localhost 127.0.0.1; do
  mariadb -uroot -e "CREATE USER IF NOT EXISTS 'MyUser'@'$host' IDENTIFIED BY '<DB_PASSWORD>'; GRANT ALL ON *.* TO 'MyUser'@'$host';"
done
mariadb -uroot < src/Database/main.sql
for grp in "${@:-0001}"; do
  sed "s/GRP/$grp/g" src/Database/group.sql | mariadb -uroot
done
