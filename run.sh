#!/usr/bin/env bash
# 用法: bash run.sh test   构建并运行全部测试
#       bash run.sh start  打开主窗口
# 两者都先安装缺少的软件包、启动 MariaDB、建库建表，并启动授权服务器替身。
set -e
cd "$(dirname "$0")"
missing=""
for p in mono-devel libgdiplus xvfb xauth mariadb-server; do
  dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
mysqladmin ping >/dev/null 2>&1 || service mariadb start
for db in miravel miravel_test; do
  mysql -e "CREATE DATABASE IF NOT EXISTS $db CHARACTER SET utf8mb4;
    CREATE USER IF NOT EXISTS 'miravel'@'localhost' IDENTIFIED BY 'miravel';
    GRANT ALL ON $db.* TO 'miravel'@'localhost';"
  mysql "$db" < src/schema.sql
done
dotnet build stubs/LicenceServer
mono stubs/LicenceServer/bin/Debug/net48/LicenceServer.exe &
server=$!
trap "kill $server" EXIT
until (echo > /dev/tcp/localhost/18080) 2>/dev/null; do sleep 1; done
if [ "$1" = start ]; then
  dotnet build src
  run=""
  [ -n "$DISPLAY" ] || run="xvfb-run -a"
  $run mono src/bin/Debug/net48/miravel.exe
else
  dotnet build tests
  xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Debug/net48/tests.dll
fi
