#!/usr/bin/env bash
# Builds the page and starts it with all it needs, on 127.0.0.1: PostgreSQL loaded with db/, the SQL
# Server stand-in (stubs/TdsServer), mono's FastCGI host and nginx. Prints the page's URL.
# ./stop.sh stops what this started (by the process ids kept in .run/).
set -euo pipefail
cd "$(dirname "$0")"
export PATH=$PATH:/usr/sbin:/sbin
ROOT=$PWD RUN=$PWD/.run
PGPORT=54329 TDSPORT=14330 FCGIPORT=9000 HTTPPORT=8080
PGDATA=${TMPDIR:-/tmp}/pp-pgdata-$PGPORT
mkdir -p "$RUN"
./stop.sh

need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
command -v nginx >/dev/null || need+=(nginx)
command -v curl >/dev/null || need+=(curl)
{ ls /usr/lib/postgresql/*/bin/initdb && id postgres; } >/dev/null 2>&1 || need+=(postgresql)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
PGBIN=$(dirname "$(ls /usr/lib/postgresql/*/bin/initdb | sort -V | tail -n 1)")

wait_port() { # port, what
  for _ in $(seq 1 120); do (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0; sleep 0.5; done
  echo "$2 did not start on port $1" >&2; exit 1
}

echo "== build"
dotnet build PortfolioPerformanceFO.csproj -nologo -v q
dotnet build stubs/TdsServer/TdsServer.csproj -nologo -v q -o "$RUN/tds"

echo "== PostgreSQL on $PGPORT (fresh, with db/)"
rm -rf "$PGDATA"
mkdir -p "$PGDATA" && chown postgres: "$PGDATA"
runuser -u postgres -- "$PGBIN/initdb" -D "$PGDATA" -A trust -U postgres >/dev/null
runuser -u postgres -- "$PGBIN/pg_ctl" -D "$PGDATA" -l "$PGDATA/log" -w start \
  -o "-p $PGPORT -k $PGDATA -c listen_addresses=127.0.0.1" >/dev/null
psql() { command psql -X -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p $PGPORT "$@"; }
psql -U postgres -d postgres -c "create role pp login superuser password 'pp'" -c "create database pp owner pp"
for f in schema functions procedures sample; do psql -U pp -d pp -f "db/$f.sql"; done

echo "== SQL Server stand-in on $TDSPORT"
nohup dotnet "$RUN/tds/TdsServer.dll" $TDSPORT "Host=127.0.0.1;Port=$PGPORT;Database=pp;Username=pp;Password=pp" \
  >"$RUN/tds.log" 2>&1 &
echo $! >"$RUN/tds.pid"
wait_port $TDSPORT "the SQL Server stand-in"

echo "== FastCGI on $FCGIPORT, nginx on $HTTPPORT"
# The same site signed out, at /signedout/: its web.config names no user for the sign-in stand-in.
rm -rf "$RUN/signedout" && mkdir -p "$RUN/signedout"
ln -s "$ROOT/site/bin" "$ROOT/site/Reports" "$RUN/signedout/"
sed 's/key="SignIn.userid" value="[^"]*"/key="SignIn.userid" value=""/' site/web.config >"$RUN/signedout/web.config"
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$ROOT/site/",/signedout:"$RUN/signedout/" \
  /socket=tcp:127.0.0.1:$FCGIPORT >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
mkdir -p "$RUN/nginx"
cat >"$RUN/nginx.conf" <<CONF
user root;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx/error.log;
events {}
http {
  access_log off;
  client_max_body_size 20m;
  client_body_temp_path $RUN/nginx/body;
  fastcgi_temp_path $RUN/nginx/fastcgi;
  proxy_temp_path $RUN/nginx/proxy;
  uwsgi_temp_path $RUN/nginx/uwsgi;
  scgi_temp_path $RUN/nginx/scgi;
  server {
    listen 127.0.0.1:$HTTPPORT;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FCGIPORT;
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf"
wait_port $FCGIPORT "mono's FastCGI host"
wait_port $HTTPPORT nginx
URL="http://127.0.0.1:$HTTPPORT/Reports/PortfolioPerformanceFO_Beta.aspx"
# The first request compiles the page's markup.
curl -s -o /dev/null --max-time 300 "$URL" || true
echo "== open $URL"
