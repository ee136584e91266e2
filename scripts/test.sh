#!/usr/bin/env bash
# Builds everything and runs all tests against redis-server and the stand-in server.
source "$(dirname "${BASH_SOURCE[0]}")/env.sh"
xvfb-run -a dotnet test "$ROOT/SignalAuditor.slnx" --no-build -nologo
