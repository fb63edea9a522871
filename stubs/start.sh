#!/usr/bin/env bash
# Starts what SketchPad needs in place of SQL Server: MariaDB with schema.sql, and the SQL Server
# stand-in (stubs/SqlServer) on 127.0.0.1:14330, the port of the App.config connection strings.
# Run after `dotnet build`; prints the pid of the stand-in that it starts.
set -e
cd "$(dirname "$0")/.."
mariadb-admin ping >/dev/null 2>&1 || service mariadb start >/dev/null
mariadb < schema.sql
if ! (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null; then
	mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe 14330 "Server=/run/mysqld/mysqld.sock;Protocol=Unix" >>/tmp/SqlServer.log 2>&1 &
	echo $!
	for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null && exit 0; sleep 0.2; done
	exit 1
fi
