#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, libgdiplus), builds the solution and runs every test under Xvfb.
set -eo pipefail
cd "$(dirname "$0")"
SUDO=""; [ "$(id -u)" != 0 ] && SUDO=sudo
pkgs="mono-complete xvfb xauth libgdiplus poppler-utils gcc libc6-dev libx11-6 libxrandr2 libpcsclite1 xdotool softhsm2"
if ! dpkg -s $pkgs >/dev/null 2>&1; then
  $SUDO apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq $pkgs >/dev/null
fi
export MONO_IOMAP=all
dotnet build Quateza.sln -nologo -v:q -clp:NoSummary
log=$(mktemp)
set +e
# one test class at a time in each test assembly: Mono 6.8 now and then fails a type that several threads
# load at once ("Method has zero rva"), and then every test of that class fails
# -noreset: by default Xvfb resets when its last client leaves, and a test host that connects during the reset
# cannot open the display
xvfb-run -a -s "-screen 0 1280x1024x24 -noreset" dotnet test Quateza.sln --no-build -nologo --blame-hang-timeout 8m --blame-hang-dump-type none -- xUnit.ParallelizeTestCollections=false 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
set -e
passed=$(grep -oE 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
echo "$passed passed, $failed failed"
exit $rc
