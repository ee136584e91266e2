# Sourced by the other scripts: installs what is missing, builds the solution, and starts
# redis-server and the stand-in server (stubs/server) on 127.0.0.1 unless they already run;
# what it started is stopped when the calling script ends.
set -e
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
need=()
for p in mono-devel libmono-system-windows-forms4.0-cil xvfb xauth redis-server python3; do
  dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
done
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
export windir=/ PATH="$ROOT/stubs/bin:$PATH"
dotnet build "$ROOT/SignalAuditor.slnx" -nologo -v q

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
started=()
trap '[ ${#started[@]} -eq 0 ] || kill "${started[@]}" 2>/dev/null || true' EXIT
if ! port_open 6379; then
  redis-server --bind 127.0.0.1 --port 6379 --save '' --appendonly no >/dev/null & started+=($!)
fi
if ! port_open 8731; then
  python3 "$ROOT/stubs/server/server.py" 8731 & started+=($!)
fi
for i in $(seq 100); do port_open 6379 && port_open 8731 && break; sleep 0.1; done
