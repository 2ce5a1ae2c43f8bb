#!/usr/bin/env bash
# The start command of a server: MariaDB (host/mariadb.sh) and the database relay stand-in
# (DatabaseRelay.exe on 127.0.0.1:7800, left running like MariaDB) come up first, then
#   Host.exe server start|lobby|game|ranking|guild|friend|master|chat [frames]
# Several starts may run at once (the README's start lines): they bring MariaDB, its schema and the relay up
# one at a time (the lock of /tmp/game-server-start.lock), so that no two load the schema together or start a relay each.
cd "$(dirname "$0")/.."
exec 9>/tmp/game-server-start.lock
flock 9
bash host/mariadb.sh 9>&- || exit 1
bin=host/bin/Debug/net48
if ! (exec 3<>/dev/tcp/127.0.0.1/7800) 2>/dev/null; then
  mkdir -p run
  nohup mono "$bin/DatabaseRelay.exe" >run/relay.log 2>&1 9>&- &
  echo $! >run/relay.pid
  for i in $(seq 1 40); do (exec 3<>/dev/tcp/127.0.0.1/7800) 2>/dev/null && break; sleep 0.25; done
fi
exec 9>&-
exec mono "$bin/Host.exe" server "$@"
