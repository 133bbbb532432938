#!/usr/bin/env bash
# Builds FindSystem and starts it from its build output folder with the stand-ins it needs
# (bus tracker service, LED sign: see stubs/standins.sh). Under no display it runs in Xvfb.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/src/FindSystem.csproj" -c Release
cd "$root/src/bin/Release/net48"
source "$root/stubs/standins.sh" 8097 "$PWD"
echo "LED sign port for the settings dialog: ledsign (frames recorded in $PWD/ledsign.bin)"
xvfb=""
[ -n "$DISPLAY" ] || xvfb="xvfb-run -a"
$xvfb env LD_PRELOAD="$PWD/ledsign_ioctl.so" mono FindSystem.exe
