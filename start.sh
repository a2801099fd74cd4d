#!/bin/sh
# Serves the site at http://127.0.0.1:$HTTP_PORT/loadtest/ (default 8080): Mono's FastCGI server on
# 127.0.0.1:$FCGI_PORT (default 9000) behind nginx. Builds the site first when it has not been built.
# Stop it with Ctrl+C or by sending this script TERM: it stops both servers.
set -e
PATH="$PATH:/usr/sbin:/sbin"
ROOT=$(cd "$(dirname "$0")" && pwd)
HTTP_PORT=${HTTP_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
RUN=${RUN_DIR:-$ROOT/run}
PC_ROOT=${PC_ROOT_DIRECTORY:-$ROOT/run/pc}
[ -f "$ROOT/src/bin/IXVEVO.PC.Web.UI.UserSite.dll" ] || dotnet build "$ROOT/src/UserSite.csproj"
[ -f "$ROOT/src/bin/IXVEVO.PC.Web.UI.UserSite.Resources.dll" ] || dotnet build "$ROOT/src/Resources/ResourcePages.csproj"
[ -f "$ROOT/src/bin/IXVEVO.PC.Web.UI.UserSite.OnlineScheduler.dll" ] || dotnet build "$ROOT/src/Online/Dashboard/Dialogs/SchedulerDialog.csproj"
mkdir -p "$RUN/nginx/logs" "$RUN/nginx/tmp"
cat > "$RUN/nginx/nginx.conf" <<CONF
daemon off;
user $(id -un) $(id -gn);
pid $RUN/nginx/nginx.pid;
error_log $RUN/nginx/logs/error.log;
events { worker_connections 64; }
http {
    access_log $RUN/nginx/logs/access.log;
    client_body_temp_path $RUN/nginx/tmp/body;
    fastcgi_temp_path $RUN/nginx/tmp/fastcgi;
    proxy_temp_path $RUN/nginx/tmp/proxy;
    uwsgi_temp_path $RUN/nginx/tmp/uwsgi;
    scgi_temp_path $RUN/nginx/tmp/scgi;
    client_max_body_size 200m;
    server {
        listen 127.0.0.1:$HTTP_PORT;
        root $ROOT/src;
        # the server's temporary files folder, where downloads are put for the browser
        location /loadtest/Files/ {
            alias $PC_ROOT/orchidtmp/TempFiles/;
            include /etc/nginx/mime.types;
        }
        location /loadtest/ {
            rewrite ^(/loadtest/(.*/)?)\$ \$1Default.aspx last;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_read_timeout 300;
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
        }
    }
}
CONF
trap 'kill $FCGI $NGINX 2>/dev/null' EXIT
trap 'exit 0' INT TERM
MONO_IOMAP=all fastcgi-mono-server4 /applications=/loadtest:"$ROOT/src/" /socket=tcp:127.0.0.1:$FCGI_PORT /printlog=false &
FCGI=$!
nginx -c "$RUN/nginx/nginx.conf" -p "$RUN/nginx" &
NGINX=$!
wait
