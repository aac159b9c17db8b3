#!/usr/bin/env bash
# Builds every part and runs the tests: starts MariaDB if it is not running, (re)creates the
# database "peltazo" with the schema, starts the SQL Server stand-in, runs the tests, stops it.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all

mysqladmin ping >/dev/null 2>&1 || /etc/init.d/mariadb start
mysql <<'SQL'
DROP DATABASE IF EXISTS peltazo;
CREATE DATABASE peltazo CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'peltazo'@'localhost' IDENTIFIED BY 'peltazo';
GRANT ALL ON peltazo.* TO 'peltazo'@'localhost';
SQL
mysql peltazo < 007_PeltazoPlatformDAL/Database/schema.sql

dotnet build Peltazo.slnx -v q -nologo
dotnet stubs/TdsServer/bin/Debug/net10.0/TdsServer.dll --port 14330 --mysql "Server=127.0.0.1;Database=peltazo;SslMode=None" &
tds=$!
trap 'kill $tds' EXIT
for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null && break; sleep 0.2; done
dotnet test tests/Peltazo.Tests/Peltazo.Tests.csproj --no-build -nologo
