#!/bin/bash
# Starts the site on this machine: PostgreSQL, the SQL Server stand-in (stubs/SqlServer), the
# FastCGI server with the web application and nginx, all on 127.0.0.1 with the ports of site.conf
# and Web/Web.config. Run build.sh first. "./start.sh stop" stops them.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
source ./site.conf
SQLSERVER_PORT=$(sed -n 's/.*Data Source=127\.0\.0\.1,\([0-9]*\).*/\1/p' Web/Web.config)
RUN=$ROOT/.run
PGDATA=/tmp/spacebuilder-pg-$POSTGRES_PORT
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
export MONO_IOMAP=all

stop() {
    for pidfile in "$RUN"/*.pid; do
        [ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null || true
        rm -f "$pidfile"
    done
    [ -f "$RUN/nginx/nginx.pid" ] && kill "$(cat "$RUN/nginx/nginx.pid")" 2>/dev/null || true
    [ -f "$PGDATA/postmaster.pid" ] && runuser -u postgres -- "$PGBIN/pg_ctl" -D "$PGDATA" -m fast -w stop >/dev/null || true
}

wait_port() {
    for i in $(seq 1 120); do
        (echo > "/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.5
    done
    echo "$2 did not start on port $1; see $RUN" >&2
    return 1
}

stop
[ "$1" = "stop" ] && exit 0
mkdir -p "$RUN/nginx"

# PostgreSQL, as the postgres user, on a data folder that user owns
if [ ! -f "$PGDATA/PG_VERSION" ]; then
    mkdir -p "$PGDATA" && chown postgres "$PGDATA"
    runuser -u postgres -- "$PGBIN/initdb" -D "$PGDATA" -A trust -E UTF8 --locale=C.UTF-8 >/dev/null
fi
runuser -u postgres -- "$PGBIN/pg_ctl" -D "$PGDATA" -w -l "$PGDATA/server.log" \
    -o "-p $POSTGRES_PORT -k $PGDATA -c listen_addresses=127.0.0.1" start >/dev/null
PSQL="env PGOPTIONS=-cclient_min_messages=warning psql -h 127.0.0.1 -p $POSTGRES_PORT -U postgres -v ON_ERROR_STOP=1 -q"
$PSQL -tc "select 1 from pg_database where datname = 'spacebuilder'" | grep -q 1 || $PSQL -c "create database spacebuilder"
for f in sql/*.sql; do $PSQL -d spacebuilder -f "$f"; done

# The SQL Server stand-in
nohup dotnet stubs/SqlServer/bin/SqlServer.dll --port "$SQLSERVER_PORT" \
    --pg "Host=127.0.0.1;Port=$POSTGRES_PORT;Username=postgres;Database=spacebuilder" \
    > "$RUN/sqlserver.log" 2>&1 & echo $! > "$RUN/sqlserver.pid"
wait_port "$SQLSERVER_PORT" "The SQL Server stand-in"

# The stand-in for the weblog update services that publishing pings (stubs/PingReceiver)
PING_PORT=$(sed -n 's/.*<add url="http:\/\/127\.0\.0\.1:\([0-9]*\)\/RPC2".*/\1/p' Web/TunyNet.config)
nohup python3 stubs/PingReceiver/ping_receiver.py "$PING_PORT" "$RUN/pings.log" \
    > "$RUN/pingreceiver.log" 2>&1 & echo $! > "$RUN/pingreceiver.pid"
wait_port "$PING_PORT" "The ping receiver"

# The stand-in for the payment services' gateway (stubs/PayGateway)
PAY_PORT=$(sed -n 's/.*<Pay gateway="http:\/\/127\.0\.0\.1:\([0-9]*\)\/.*/\1/p' Web/TunyNet.config)
nohup python3 stubs/PayGateway/pay_gateway.py "$PAY_PORT" "$RUN/payments.log" \
    > "$RUN/paygateway.log" 2>&1 & echo $! > "$RUN/paygateway.pid"
wait_port "$PAY_PORT" "The payment gateway stand-in"

# The web application under Mono's FastCGI server, working in the web root: the scheduled
# SiteMapTask fills the sitemap files there (users.xml, clubs.xml, blogThreads.xml,
# galleryPictures.xml), which the site then serves; each starts as an empty urlset
for f in users clubs blogThreads galleryPictures; do
    [ -f "Web/$f.xml" ] || echo '<?xml version="1.0" encoding="utf-8"?><urlset></urlset>' > "Web/$f.xml"
done
(cd "$ROOT/Web" && exec nohup fastcgi-mono-server4 --applications=/:"$ROOT/Web" --socket=tcp:127.0.0.1:"$FASTCGI_PORT" \
    > "$RUN/fastcgi.log" 2>&1) & echo $! > "$RUN/fastcgi.pid"
wait_port "$FASTCGI_PORT" "The FastCGI server"

# nginx in front
cat > "$RUN/nginx/nginx.conf" <<CONF
daemon on;
pid $RUN/nginx/nginx.pid;
error_log $RUN/nginx/error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $RUN/nginx;
    fastcgi_temp_path $RUN/nginx;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$HTTP_PORT;
        charset utf-8;
        root $ROOT/Web;
        index Default.aspx;
        location / {
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx"
wait_port "$HTTP_PORT" "nginx"
echo "The site is at http://127.0.0.1:$HTTP_PORT/ (console: http://127.0.0.1:$HTTP_PORT/Manage/Login.aspx)"
