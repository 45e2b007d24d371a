#!/usr/bin/env bash
# Starts the local PostgreSQL 15 (cluster "main", loopback only), makes the role that the library
# connects as, then runs the given command with the connection string UserFeedbackEntities set.
# Usage: bash with-postgres.sh dotnet test
set -euo pipefail
cd "$(dirname "$0")"
pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start -- -o "-c listen_addresses=localhost"
runuser -u postgres -- createuser --createdb userfeedbacks 2>/dev/null || true
runuser -u postgres -- psql -q -c "ALTER ROLE userfeedbacks PASSWORD 'userfeedbacks'"
export ConnectionStrings__UserFeedbackEntities="Host=localhost;Database=userfeedbacks;Username=userfeedbacks;Password=userfeedbacks"
exec "$@"
