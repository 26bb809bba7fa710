#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, libgdiplus), builds the solution and runs every test under Xvfb.
set -eo pipefail
cd "$(dirname "$0")"
SUDO=""; [ "$(id -u)" != 0 ] && SUDO=sudo
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v xvfb-run >/dev/null || need="$need xvfb xauth"
command -v pdftoppm >/dev/null || need="$need poppler-utils"
[ -e /usr/lib/libgdiplus.so ] || [ -e /usr/lib/libgdiplus.so.0 ] || ls /usr/lib/*/libgdiplus.so* >/dev/null 2>&1 || need="$need libgdiplus"
if [ -n "$need" ]; then
  $SUDO apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq $need >/dev/null
fi
export MONO_IOMAP=all
dotnet build Quateza.sln -nologo -v:q -clp:NoSummary
log=$(mktemp)
set +e
xvfb-run -a dotnet test Quateza.sln --no-build -nologo 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
set -e
passed=$(grep -oE 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
echo "$passed passed, $failed failed"
exit $rc
