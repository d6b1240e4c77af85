#!/usr/bin/env bash
# 啟動 GBA 文字檔網站：fastcgi-mono-server4 在後，nginx 在前，位址 http://127.0.0.1:${PORT:-8080}/
set -e
cd "$(dirname "$0")"
site=$PWD/src/Code/UI.GBATxt.Web
port=${PORT:-8080}
fcgiport=$((port + 1000))
[ -f "$site/App_Data/SystemData.db" ] || sqlite3 "$site/App_Data/SystemData.db" < "$site/App_Data/SystemData.sql"

tmp=$(mktemp -d)
cat > "$tmp/nginx.conf" <<CONF
daemon off;
pid $tmp/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$port;
        root $site;
        location / {
            fastcgi_pass 127.0.0.1:$fcgiport;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF

fastcgi-mono-server4 --applications=/:"$site" --socket=tcp:127.0.0.1:$fcgiport &
fcgipid=$!
trap 'kill $fcgipid 2>/dev/null; rm -rf "$tmp"' EXIT
nginx -p "$tmp" -c "$tmp/nginx.conf"
