#!/bin/bash
# Builds everything, runs the unit tests (xunit under Mono) and the HTTP smoke check.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q stubs/web/StubServices.csproj
dotnet test tests/SMSCenterWebService.Tests/SMSCenterWebService.Tests.csproj 2>&1 | tee run-tests.log
grep -E "^(Passed|Failed)!" run-tests.log | sed -E 's/.*Failed: +([0-9]+), Passed: +([0-9]+).*/tests: \2 passed, \1 failed/'
NO_BUILD=1 tests/smoke.sh
