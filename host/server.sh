#!/usr/bin/env bash
# The start command of a server: MariaDB (host/mariadb.sh) and the database relay stand-in
# (DatabaseRelay.exe on 127.0.0.1:7800, left running like MariaDB) come up first, then
#   Host.exe server start|lobby|game|ranking|guild|friend|master|chat [frames]
cd "$(dirname "$0")/.."
bash host/mariadb.sh || exit 1
bin=host/bin/Debug/net48
if ! (exec 3<>/dev/tcp/127.0.0.1/7800) 2>/dev/null; then
  mkdir -p run
  nohup mono "$bin/DatabaseRelay.exe" >run/relay.log 2>&1 &
  echo $! >run/relay.pid
  for i in $(seq 1 40); do (exec 3<>/dev/tcp/127.0.0.1/7800) 2>/dev/null && break; sleep 0.25; done
fi
exec mono "$bin/Host.exe" server "$@"
