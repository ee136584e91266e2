#!/usr/bin/env bash
# Runs the example of the libraries on one history file, against the stand-ins.
source "$(dirname "${BASH_SOURCE[0]}")/env.sh"
mono "$ROOT/examples/Example/bin/Debug/net48/Example.exe" "$@"
