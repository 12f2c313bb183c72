#!/usr/bin/env bash
# Starts the service at http://127.0.0.1:$PORT/Prenos.svc: builds the web project if needed, creates
# App_Data with the database (Kasa2011.db from 002_ZaltaRioPrenosData/src/Kasa2011.sql) under the
# web root, then runs fastcgi-mono-server4 behind nginx. `./start.sh stop` stops it.
# Settings (environment): PORT (8090), FCGI_PORT (PORT+1), WEB_ROOT (001_ZaltaRioServis/src),
# RUN_DIR (/tmp/zaltario-$PORT: nginx config, pid files and logs).
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8090}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1))}
WEB_ROOT=$(realpath "${WEB_ROOT:-$ROOT/001_ZaltaRioServis/src}")
RUN_DIR=${RUN_DIR:-/tmp/zaltario-$PORT}

if [ "${1:-}" = stop ]; then
    [ -f "$RUN_DIR/nginx.pid" ] && kill "$(cat "$RUN_DIR/nginx.pid")" 2>/dev/null || true
    [ -f "$RUN_DIR/fastcgi.pid" ] && kill "$(cat "$RUN_DIR/fastcgi.pid")" 2>/dev/null || true
    rm -f "$RUN_DIR/nginx.pid" "$RUN_DIR/fastcgi.pid"
    exit 0
fi

if [ "$WEB_ROOT" = "$ROOT/001_ZaltaRioServis/src" ]; then
    dotnet build "$WEB_ROOT/ZaltaRio.Servis.csproj" -nologo -v q
fi
mkdir -p "$WEB_ROOT/App_Data" "$RUN_DIR"
if [ ! -f "$WEB_ROOT/App_Data/Kasa2011.db" ]; then
    rm -f "$RUN_DIR/Kasa2011.db"
    sqlite3 -bail "$RUN_DIR/Kasa2011.db" < "$ROOT/002_ZaltaRioPrenosData/src/Kasa2011.sql"
    mv "$RUN_DIR/Kasa2011.db" "$WEB_ROOT/App_Data/Kasa2011.db"
fi

sed -e "s|@PORT@|$PORT|g; s|@FCGI_PORT@|$FCGI_PORT|g; s|@WEB_ROOT@|$WEB_ROOT|g; s|@RUN_DIR@|$RUN_DIR|g" \
    "$ROOT/nginx.conf" > "$RUN_DIR/nginx.conf"
MONO_IOMAP=all nohup fastcgi-mono-server4 "/applications=/:$WEB_ROOT" "/socket=tcp:127.0.0.1:$FCGI_PORT" \
    > "$RUN_DIR/fastcgi.log" 2>&1 &
echo $! > "$RUN_DIR/fastcgi.pid"
nginx -c "$RUN_DIR/nginx.conf" -p "$RUN_DIR" 2>/dev/null

# The first request compiles the service; wait until it answers.
for _ in $(seq 1 120); do
    if curl -fs -o /dev/null "http://127.0.0.1:$PORT/Prenos.svc?wsdl"; then
        echo "Prenos.svc at http://127.0.0.1:$PORT/Prenos.svc"
        exit 0
    fi
    sleep 1
done
echo "the service did not answer; see $RUN_DIR/fastcgi.log" >&2
exit 1
