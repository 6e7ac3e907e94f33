#!/usr/bin/env bash
# Starts one of the two Windows services of the product under mono-service, in the background:
#   bash services/start.sh SpineDailyAttenRecalc        service 002, attendance recalculation
#   bash services/start.sh SpineDailyAttenAPI           service 004, with the attendance API stand-in
#   bash services/start.sh <service> stop               stops it (and the stand-in)
# The service runs from services/<service>/bin/Debug/net48 (its App.config is <service>.exe.config
# there), with the lock file services/<service>/bin/<service>.lock holding its pid; its log is
# services/<service>/bin/Debug/net48/LogFiles/<ddMMyyyy>.txt. The attendance API stand-in
# (stubs/AttendanceApi.cs) serves services/AttendanceApi/punches.json on http://127.0.0.1:8087/.
set -euo pipefail
cd "$(dirname "$0")"
name=${1:-}
case "$name" in SpineDailyAttenRecalc|SpineDailyAttenAPI) ;; *) echo "usage: $0 SpineDailyAttenRecalc|SpineDailyAttenAPI [stop]" >&2; exit 2;; esac
dir=$PWD/$name/bin/Debug/net48
lock=$PWD/$name/bin/$name.lock
apipid=$PWD/AttendanceApi/bin/AttendanceApi.pid

stop() { [ -f "$1" ] && { kill "$(cat "$1")" 2>/dev/null || true; rm -f "$1"; }; return 0; }
if [ "${2:-}" = stop ]; then
  stop "$lock"
  [ "$name" = SpineDailyAttenAPI ] && stop "$apipid"
  exit 0
fi

dotnet build -nologo -v q "$name/$name.csproj" >/dev/null
if [ "$name" = SpineDailyAttenAPI ] && [ ! -f "$apipid" ]; then
  dotnet build -nologo -v q AttendanceApi/AttendanceApi.csproj >/dev/null
  mono AttendanceApi/bin/Debug/net48/AttendanceApi.exe http://127.0.0.1:8087/ "$PWD/AttendanceApi/punches.json" >AttendanceApi/bin/AttendanceApi.log 2>&1 &
  echo $! >"$apipid"
fi
stop "$lock"
mono-service -l:"$lock" -d:"$dir" "$dir/$name.exe"
log=$dir/LogFiles/$(date +%d%m%Y).txt
for _ in $(seq 1 20); do [ -s "$log" ] && break; sleep 0.5; done
sleep 1
echo "$name started (pid $(cat "$lock")); log: $log"
tail -n 3 "$log" 2>/dev/null || true
