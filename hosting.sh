# What ZentatorWs needs to run here, started and stopped for start.sh and test.sh (sourced by both):
# PostgreSQL with the catalogs, the SQL Server and bank stand-ins (stubs/), fastcgi-mono-server4 and nginx.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
WORK=$ROOT/.run
PIDS=()
export PGPASSWORD=zentator

build() {
  dotnet build "$ROOT/stubs/SqlServerStandIn" -o "$WORK/standin" -v q -nologo &&
    dotnet build "$ROOT/stubs/BankStandIn" -o "$WORK/bank" -v q -nologo
}

start_postgres() {
  pg_ctlcluster 15 main start >/dev/null 2>&1
  su postgres -c "psql -Atc \"SELECT 1 FROM pg_roles WHERE rolname='zentator'\"" | grep -q 1 ||
    su postgres -c "psql -qc \"CREATE ROLE zentator LOGIN SUPERUSER PASSWORD 'zentator'\""
}

# create_catalogs fresh: drop and load both catalogs; create_catalogs: load those missing.
create_catalogs() {
  local db
  for db in zentatorv3_2012 zentator_otel1; do
    if [ "$1" = fresh ] || [ -z "$(psql -h 127.0.0.1 -U zentator -d postgres -Atc "SELECT 1 FROM pg_database WHERE datname='$db'")" ]; then
      psql -h 127.0.0.1 -U zentator -d postgres -qc "DROP DATABASE IF EXISTS $db WITH (FORCE)" -c "CREATE DATABASE $db" \
        -c "ALTER DATABASE $db SET search_path = dbo" -c "ALTER DATABASE $db SET datestyle = 'ISO, MDY'" &&
      psql -h 127.0.0.1 -U zentator -d $db -q -v ON_ERROR_STOP=1 -f "$ROOT/stubs/tsql.sql" -f "$ROOT/src/App_Data/ZENTATORv3_2012.sql" >/dev/null || return 1
    fi
  done
}

wait_for() { # $1 = what, then the command that succeeds once it is up
  local what=$1 i
  shift
  for i in $(seq 1 180); do "$@" >/dev/null 2>&1 && return 0; sleep 1; done
  echo "$what did not start; see $WORK" >&2
  return 1
}

start_stand_in() { # $1 = its folder in $WORK, $2 = its program, $3 = its port
  dotnet "$WORK/$1/$2.dll" >"$WORK/$1.log" 2>&1 &
  PIDS+=($!)
  wait_for "$2" bash -c "exec 3<>/dev/tcp/127.0.0.1/$3"
}

start_services() {
  mkdir -p "$WORK"
  start_stand_in standin SqlServerStandIn 1433 && start_stand_in bank BankStandIn 8099 || return 1
  cat >"$WORK/nginx.conf" <<CONF
user root;
daemon off;
pid $WORK/nginx.pid;
error_log $WORK/nginx-error.log;
events {}
http {
  access_log off;
  client_body_temp_path $WORK/nginx-body;
  fastcgi_temp_path $WORK/nginx-fastcgi;
  server {
    listen 127.0.0.1:8080;
    root $ROOT/src;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
  nginx -c "$WORK/nginx.conf" &
  PIDS+=($!)
  (cd "$WORK" && exec fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 >"$WORK/fastcgi.log" 2>&1) &
  PIDS+=($!)
  # The first request waits while ASP.NET compiles App_Code.
  wait_for "ZentatorWs" curl -sf -m 170 "http://127.0.0.1:8080/ZentatorWs.asmx?wsdl" || return 1
}

stop_services() {
  [ ${#PIDS[@]} -gt 0 ] && kill "${PIDS[@]}" 2>/dev/null
  wait 2>/dev/null
  PIDS=()
}
