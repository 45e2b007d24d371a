#!/usr/bin/env bash
# Starts the local PostgreSQL 15 (cluster "main", loopback only), makes the role that the library
# connects as, then runs the given command with the connection string UserFeedbackEntities set.
# Usage: bash with-postgres.sh dotnet test
set -euo pipefail
cd "$(dirname "$0")"
if ! pg_isready -q -h localhost; then
  # Lock files left by a server that was killed, not stopped, must not pass for a running one.
  pgrep -r R,S,D -x postgres >/dev/null || rm -f /var/lib/postgresql/15/main/postmaster.pid /var/run/postgresql/.s.PGSQL.5432.lock
  # Start it, unless a server is already on its way up; then wait until it answers.
  pg_ctlcluster 15 main start -- -o "-c listen_addresses=localhost" || pgrep -r R,S,D -x postgres >/dev/null
  for _ in $(seq 60); do pg_isready -q -h localhost && break; sleep 1; done
fi
runuser -u postgres -- createuser --createdb userfeedbacks 2>/dev/null || true
runuser -u postgres -- psql -q -c "ALTER ROLE userfeedbacks PASSWORD 'userfeedbacks'"
export ConnectionStrings__UserFeedbackEntities="Host=localhost;Database=userfeedbacks;Username=userfeedbacks;Password=userfeedbacks"
exec "$@"
