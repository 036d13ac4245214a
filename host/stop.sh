#!/usr/bin/env bash
# Stops what host/start.sh started (same RUN_DIR).
cd "$(dirname "$0")/.."
RUN=${RUN_DIR:-$PWD/.run}
[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null
for p in fastcgi mailsms; do
    [ -f "$RUN/$p.pid" ] && kill "$(cat "$RUN/$p.pid")" 2>/dev/null
    rm -f "$RUN/$p.pid"
done
true
