#!/usr/bin/env bash
# Starts MariaDB on 127.0.0.1:3306 when it is not running and loads the servers' schema
# (data/sql/schema.sql: database `game`, login game/game). Needs mariadb-server (Debian) and root.
cd "$(dirname "$0")/.."
if ! mysqladmin --protocol=socket -uroot ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld 2>/dev/null
  service mariadb start >/dev/null 2>&1 || service mysql start >/dev/null 2>&1 \
    || (mysqld_safe --user=mysql >/dev/null 2>&1 &)
  for i in $(seq 1 60); do
    mysqladmin --protocol=socket -uroot ping >/dev/null 2>&1 && break
    sleep 0.5
  done
fi
mysqladmin --protocol=socket -uroot ping >/dev/null 2>&1 || { echo "MariaDB did not start" >&2; exit 1; }
# MySql.Data 6.9.12 (the servers' MySQL client) reads every collation's id when it connects; MariaDB
# 10.10+ lists collations without one unless old_mode has NO_NULL_COLLATION_IDS.
mysql --protocol=socket -uroot -e "SET GLOBAL old_mode = 'UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS'" || exit 1
mysql --protocol=socket -uroot < data/sql/schema.sql
