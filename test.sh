#!/usr/bin/env bash
# Builds, starts ZentatorWs on freshly created catalogs, runs the tests through its endpoint,
# stops what it started and exits with the tests' result.
source "$(dirname "$0")/hosting.sh"
trap stop_services EXIT
build && start_postgres && create_catalogs fresh && start_services || exit 1
dotnet test "$ROOT/tests/ZentatorWs.Tests" -nologo "$@"
