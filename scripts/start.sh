#!/usr/bin/env bash
# Starts SignalAuditor on the given history files, or on the Downloads folder when none are given.
source "$(dirname "${BASH_SOURCE[0]}")/env.sh"
mono "$ROOT/src/SignalAuditor/bin/Debug/net48/SignalAuditor.exe" "$@"
