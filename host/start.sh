#!/usr/bin/env bash
# Builds the site and starts it on 127.0.0.1: fastcgi-mono-server4 behind nginx, and the mail/SMS stand-in.
# PORT (8080) and FCGI_PORT (9000) move the site, MAIL_PORT (2525) and SMS_PORT (2580) the stand-in; WEB_ROOT serves another copy of web/; RUN_DIR keeps pids and logs.
set -e
cd "$(dirname "$0")/.."
WEB=${WEB_ROOT:-$PWD/web}
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
MAIL_PORT=${MAIL_PORT:-2525}
SMS_PORT=${SMS_PORT:-2580}
RUN=${RUN_DIR:-$PWD/.run}
export MONO_IOMAP=all
[ -n "$NO_BUILD" ] || dotnet build web/Web.csproj -nologo -v q
mkdir -p "$RUN/tmp"
sed -e "s#@RUN@#$RUN#g" -e "s#@WEB@#$WEB#g" -e "s#@PORT@#$PORT#g" -e "s#@FCGI_PORT@#$FCGI_PORT#g" host/nginx.conf > "$RUN/nginx.conf"
nohup fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:"$FCGI_PORT" > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -p "$RUN" -c "$RUN/nginx.conf"
if ! (exec 3<>/dev/tcp/127.0.0.1/$MAIL_PORT) 2>/dev/null; then
    dotnet build stubs/MailSmsStandIn -nologo -v q -o "$RUN/mailsms"
    nohup dotnet "$RUN/mailsms/MailSmsStandIn.dll" "${MAIL_DIR:-$RUN/messages}" "$MAIL_PORT" "$SMS_PORT" > "$RUN/mailsms.log" 2>&1 &
    echo $! > "$RUN/mailsms.pid"
fi
for i in $(seq 1 120); do
    curl -sf -o /dev/null "http://127.0.0.1:$PORT/Login.aspx" && break
    sleep 1
done
echo "http://127.0.0.1:$PORT/Login.aspx"
