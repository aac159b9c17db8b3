#!/usr/bin/env bash
# Starts the example site on loopback: MariaDB (database peltazo with its schema and the example
# texts), the SQL Server stand-in on 14330, fastcgi-mono-server4 on the site at 9100 and nginx in
# front at 8080. Ctrl-C stops them.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all

dotnet build Peltazo.slnx -v q -nologo
mysqladmin ping >/dev/null 2>&1 || /etc/init.d/mariadb start
mysql <<'SQL'
CREATE DATABASE IF NOT EXISTS peltazo CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'peltazo'@'localhost' IDENTIFIED BY 'peltazo';
GRANT ALL ON peltazo.* TO 'peltazo'@'localhost';
SQL
[ -n "$(mysql -N peltazo -e 'SHOW TABLES')" ] || mysql peltazo < Peltazo.Platform.DAL/Database/schema.sql
mysql peltazo < examples/languages.sql

pids=()
trap 'exit' INT TERM
trap 'kill "${pids[@]}" 2>/dev/null' EXIT
dotnet stubs/TdsServer/bin/Debug/net10.0/TdsServer.dll --port 14330 --mysql "Server=127.0.0.1;Database=peltazo;SslMode=None" &
pids+=($!)
fastcgi-mono-server4 /applications=/:"$PWD/examples/Site" /socket=tcp:127.0.0.1:9100 &
pids+=($!)
nginx -p "$PWD/examples" -c nginx.conf &
pids+=($!)
echo "Site:    http://127.0.0.1:8080/Default.aspx"
echo "Reports: http://127.0.0.1:8080/GetReport.ashx?ReportID=1"
wait
