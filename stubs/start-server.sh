#!/bin/bash
# Starts the stub update server (stubs/updateserver) on 127.0.0.1:8731 unless something already
# answers there, waits until it answers, then registers the sample applications.
# Build it first: dotnet build stubs/updateserver. The server's output goes to /tmp/updateserver.log.
cd "$(dirname "$0")"
server=updateserver/bin/Debug/net48/updateserver.exe
up() { (exec 3<>/dev/tcp/127.0.0.1/8731) 2>/dev/null; }
if ! up; then
  nohup mono "$server" > /tmp/updateserver.log 2>&1 &
  for i in $(seq 60); do up && break; sleep 1; done
  up || { echo "start-server.sh: the update server did not start, see /tmp/updateserver.log" >&2; exit 1; }
fi
mono "$server" --register
