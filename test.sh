#!/usr/bin/env bash
# Builds, starts the program (start.sh), runs the tests against it, and stops what it started.
# Ends with a line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
trap ./stop.sh EXIT
./start.sh || exit 1
dotnet test tests/Tests.csproj -nologo 2>&1 | tee .run/test.log
status=${PIPESTATUS[0]}
summary=$(grep -E "(Passed|Failed)! +- +Failed: +[0-9]+, +Passed: +[0-9]+" .run/test.log | tail -n 1)
failed=$(sed -E 's/.*Failed: +([0-9]+).*/\1/' <<<"$summary")
passed=$(sed -E 's/.*Passed: +([0-9]+).*/\1/' <<<"$summary")
echo "${passed:-0} passed, ${failed:-0} failed"
exit $status
