#!/usr/bin/env bash
# ./run.sh start: installs the Debian packages it lacks, builds the site, loads PostgreSQL from
#   src/OdinWebCommon.sql and serves the site on http://127.0.0.1:8080/ (Mono's fastcgi-mono-server4 behind nginx).
# ./run.sh stop: stops the site.   ./run.sh test: starts, runs the tests, stops.
set -euo pipefail
cd "$(dirname "$0")"
SITE=$PWD/src/OdinWebCommon

stop() {
    nginx -p "$PWD/" -c nginx.conf -s quit 2>/dev/null || true
    pkill -f "fastcgi-mono-server4.exe /applications=/:$SITE" || true
}

start() {
    PACKAGES="mono-complete mono-fastcgi-server4 nginx postgresql chromium"
    dpkg -s $PACKAGES > /dev/null 2>&1 || { apt-get update -q; DEBIAN_FRONTEND=noninteractive apt-get install -y -q $PACKAGES; }
    dotnet build src/OdinWebCommon.csproj -v q -nologo
    pg_ctlcluster 15 main status > /dev/null || pg_ctlcluster 15 main start
    stop
    su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
DROP DATABASE IF EXISTS odinweb WITH (FORCE);
DROP ROLE IF EXISTS odinweb;
CREATE ROLE odinweb LOGIN PASSWORD 'odinweb';
CREATE DATABASE odinweb OWNER odinweb;
SQL
    PGPASSWORD=odinweb psql -q -h 127.0.0.1 -U odinweb -d odinweb -v ON_ERROR_STOP=1 -f src/OdinWebCommon.sql
    nohup fastcgi-mono-server4 /applications=/:$SITE /socket=tcp:127.0.0.1:9101 > /tmp/odinweb-mono.log 2>&1 &
    nginx -p "$PWD/" -c nginx.conf
    for i in $(seq 120); do
        curl -fs -o /dev/null "http://127.0.0.1:8080/LBS/OfflineFundTransM.aspx?rid=1" && break
        sleep 1
    done
    # ASP.NET compiles a page at its first request; one page at a time, as two OfflineFundTrans classes
    # compiled at once can clash under Mono (CS0433).
    for PAGE in OfflineFundTrans.aspx Tablet/OfflineFundTransTablet.aspx; do
        curl -fsS -o /dev/null "http://127.0.0.1:8080/$PAGE"
    done
}

case "${1:-}" in
    start) start; echo "Serving http://127.0.0.1:8080/OfflineFundTrans.aspx and http://127.0.0.1:8080/LBS/OfflineFundTransM.aspx?rid=1" ;;
    stop) stop ;;
    test) start; trap stop EXIT; dotnet test tests -nologo ;;
    *) echo "usage: ./run.sh start|stop|test" >&2; exit 2 ;;
esac
