#!/bin/bash
# Builds the program, then serves it with nginx in front of mono-fastcgi-server4 on 127.0.0.1:$PORT (default 8080):
# the web application at /, the stand-ins for remote servers at /stubs. Ctrl-C stops both.
set -e
cd "$(dirname "$0")"
ROOT="$PWD"
PORT="${PORT:-8080}"
FCGI_PORT="${FCGI_PORT:-$((PORT + 1000))}"
RUN="$ROOT/run/$PORT"

if [ "${NO_BUILD:-}" != "1" ]; then
    dotnet build -nologo -v q 002_SMSCenterWebService/SMSCenterWebService.csproj
    dotnet build -nologo -v q stubs/web/StubServices.csproj
fi

mkdir -p "$RUN/tmp"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 64; }
http {
    access_log $RUN/nginx-access.log;
    client_body_temp_path $RUN/tmp/body;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    proxy_temp_path $RUN/tmp/proxy;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    client_max_body_size 64m;
    server {
        listen 127.0.0.1:$PORT;
        root $ROOT/002_SMSCenterWebService;
        location /stubs/ {
            root $ROOT/stubs/web/..;
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF

trap 'kill $FCGI_PID $NGINX_PID 2>/dev/null; wait 2>/dev/null' EXIT INT TERM
MONO_IOMAP=all fastcgi-mono-server4 "/applications=/:$ROOT/002_SMSCenterWebService,/stubs:$ROOT/stubs/web" \
    /socket=tcp:127.0.0.1:$FCGI_PORT /printlog=false >"$RUN/fastcgi.log" 2>&1 &
FCGI_PID=$!
nginx -c "$RUN/nginx.conf" &
NGINX_PID=$!
echo "serving http://127.0.0.1:$PORT/ (log: 002_SMSCenterWebService/App_Data/smscenter.log)"
wait $FCGI_PID $NGINX_PID
