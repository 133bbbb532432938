#!/usr/bin/env bash
# Builds FindSystem and its tests, and runs the tests under Mono in Xvfb from the test output
# folder (which holds FindSystemDatabase), with the stand-ins of stubs/standins.sh.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/tests/FindSystem.Tests/FindSystem.Tests.csproj" -c Release
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net472*')
cd "$root/tests/FindSystem.Tests/bin/Release/net48"
rm -f ledsign.bin FindSystemDatabase/xml/FindSystemSetting.xml
source "$root/stubs/standins.sh" 8098 "$PWD"
set +e
xvfb-run -a env LD_PRELOAD="$PWD/ledsign_ioctl.so" mono "$runner" FindSystem.Tests.dll -parallel none -noshadow 2>&1 \
    | grep -v -e '^ALSA lib' -e '^error: No such file or directory' | tee test.log
rc=${PIPESTATUS[0]}
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' test.log | tr -dc '0-9,' )
IFS=, read -r total errors failed skipped <<< "$summary"
echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
[ -n "$total" ] && [ "$total" -gt 0 ] || rc=1
exit $rc
