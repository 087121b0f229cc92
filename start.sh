#!/usr/bin/env bash
# Starts ZentatorWs with everything it needs, serves it at http://127.0.0.1:8080/ZentatorWs.asmx
# and stops what it started on Ctrl-C.
source "$(dirname "$0")/hosting.sh"
trap stop_services EXIT
build && start_postgres && create_catalogs && start_services || exit 1
echo "ZentatorWs: http://127.0.0.1:8080/ZentatorWs.asmx (Ctrl-C stops it)"
wait
