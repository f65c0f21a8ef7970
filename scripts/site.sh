# Starts the site as the ASP.NET host would: fastcgi-mono-server4 serving Brivivel.Web behind
# nginx on 127.0.0.1, and waits until the login page answers (Application_Start has run).
# Sourced by start.sh and test.sh: start_site PORT FASTCGI_PORT
start_site() {
    local port=$1 fastcgi_port=$2
    mkdir -p .data/nginx Brivivel.Web/App_Data
    sed -e "s|@ROOT@|$PWD|g" -e "s|@PORT@|$port|g" -e "s|@FASTCGI@|$fastcgi_port|g" Brivivel.Web/nginx.conf >.data/nginx/nginx.conf
    # What the stand-ins write to Trace (the SignalR stand-in's pushes) goes into the site's log.
    MONO_TRACE_LISTENER=Console.Out fastcgi-mono-server4 /applications=/:"$PWD/Brivivel.Web/" /socket=tcp:127.0.0.1:$fastcgi_port /printlog=true >.data/site.log 2>&1 &
    nginx -c "$PWD/.data/nginx/nginx.conf" -p "$PWD/.data/nginx/" >.data/nginx/nginx.log 2>&1 &
    local code
    for _ in $(seq 1 180); do
        code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/Account/Login" || true)
        [ "$code" = 200 ] && return 0
        sleep 1
    done
    echo "The site did not answer on port $port (see .data/site.log)" >&2
    return 1
}
