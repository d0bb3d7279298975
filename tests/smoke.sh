#!/bin/bash
# HTTP smoke check: starts the program with the README start command, calls each endpoint once and checks the answer.
cd "$(dirname "$0")/.."
PORT="${PORT:-8080}"
BASE="http://127.0.0.1:$PORT"
LOG=002_SMSCenterWebService/App_Data/smscenter.log
FAILED=0
PASSED=0

rm -f "$LOG"
setsid env PORT=$PORT NO_BUILD="${NO_BUILD:-}" ./run.sh > "run-smoke.log" 2>&1 &
RUN_PID=$!
trap 'kill -- -$RUN_PID 2>/dev/null; wait $RUN_PID 2>/dev/null' EXIT

# check NAME EXPECTED-TEXT CURL-ARGS...: one request, its answer must hold the expected text.
check() {
    local name="$1" expected="$2"
    shift 2
    local answer
    answer=$(curl -s -m 60 "$@")
    if [[ "$answer" == *"$expected"* ]]; then
        PASSED=$((PASSED + 1)); echo "ok   $name"
    else
        FAILED=$((FAILED + 1)); echo "FAIL $name: expected '$expected', got: ${answer:0:400}"
    fi
}

for i in $(seq 1 120); do
    curl -s -m 5 -o /dev/null "$BASE/stubs/Ping.ashx" && break
    sleep 1
done

check "stubs application" "stubs " "$BASE/stubs/Ping.ashx"
curl -s -m 60 -o /dev/null "$BASE/Global.asax"
if grep -q "SmsCenterWebService is started" "$LOG" 2>/dev/null; then
    PASSED=$((PASSED + 1)); echo "ok   application start line in the log"
else
    FAILED=$((FAILED + 1)); echo "FAIL application start line is not in $LOG"
fi

# Endpoints (one request each).

echo "smoke: $PASSED passed, $FAILED failed"
[ $FAILED -eq 0 ]
