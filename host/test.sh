#!/usr/bin/env bash
# Builds, starts a fresh copy of the site (new database) on test ports, runs the tests, stops what it started.
set -e
cd "$(dirname "$0")/.."
dotnet build web/Web.csproj -nologo -v q
tmp=$(mktemp -d)
chmod 755 "$tmp" # nginx's worker (nobody) writes large request bodies under $tmp/run/tmp
cp -r web "$tmp/web"
rm -f "$tmp/web/App_Data/"*.db
export PORT=${TEST_PORT:-8090} FCGI_PORT=${TEST_FCGI_PORT:-9090} MAIL_PORT=${TEST_MAIL_PORT:-2526} SMS_PORT=${TEST_SMS_PORT:-2581}
export RUN_DIR=$tmp/run WEB_ROOT=$tmp/web MAIL_DIR=$tmp/messages NO_BUILD=1
sed -i "s#127.0.0.1:2580/#127.0.0.1:$SMS_PORT/#" "$tmp/web/web.config"
trap 'host/stop.sh; rm -rf "$tmp"' EXIT
host/start.sh
SITE_URL=http://127.0.0.1:$PORT dotnet test tests/Tests.csproj -nologo "$@"
