#!/usr/bin/env bash
# Stops what start.sh started, by the process ids it kept in .run/.
cd "$(dirname "$0")"
RUN=$PWD/.run PGPORT=54329
PGDATA=${TMPDIR:-/tmp}/pp-pgdata-$PGPORT
for f in nginx fastcgi tds; do
  [ -f "$RUN/$f.pid" ] && kill "$(cat "$RUN/$f.pid")" 2>/dev/null
  rm -f "$RUN/$f.pid"
done
if [ -f "$PGDATA/postmaster.pid" ]; then
  PGBIN=$(dirname "$(ls /usr/lib/postgresql/*/bin/pg_ctl | sort -V | tail -n 1)")
  runuser -u postgres -- "$PGBIN/pg_ctl" -D "$PGDATA" -m fast -w stop >/dev/null
fi
exit 0
