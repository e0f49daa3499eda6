#!/bin/sh
# Creates the database calsavel, owned by the role calsavel (password calsavel), from schema.sql
# beside this script. Starts nothing: PostgreSQL must be running (pg_ctlcluster 15 main start).
# Run again to start over: the database and the role are dropped and made anew.
set -e
cd "$(dirname "$0")"
if [ "$(id -un)" = postgres ]; then
    AS_POSTGRES=""
elif [ "$(id -u)" = 0 ]; then
    AS_POSTGRES="runuser -u postgres --"
else
    AS_POSTGRES="sudo -u postgres"
fi
$AS_POSTGRES psql -q -v ON_ERROR_STOP=1 -d postgres <<'SQL'
DROP DATABASE IF EXISTS calsavel WITH (FORCE);
DROP ROLE IF EXISTS calsavel;
CREATE ROLE calsavel LOGIN PASSWORD 'calsavel';
CREATE DATABASE calsavel OWNER calsavel;
SQL
PGPASSWORD=calsavel psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U calsavel -d calsavel -f schema.sql
