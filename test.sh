#!/usr/bin/env bash
# Builds every part and runs the tests: (re)creates the database "peltazo" with its schema
# (starting MariaDB if it is not running), starts the example site with examples/start.sh (the SQL
# Server stand-in, fastcgi-mono-server4 and nginx), runs the tests, then stops the site.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all

dotnet build Peltazo.slnx -v q -nologo
mysqladmin ping >/dev/null 2>&1 || /etc/init.d/mariadb start
mysql -e "DROP DATABASE IF EXISTS peltazo"
examples/start.sh > /tmp/peltazo-site.log 2>&1 &
site=$!
trap 'kill $site; wait $site || true' EXIT
for port in 14330 8080; do
  for i in $(seq 300); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done
dotnet test tests/Peltazo.Tests/Peltazo.Tests.csproj --no-build -nologo || { tail -40 /tmp/peltazo-site.log; exit 1; }
