#!/usr/bin/env bash
# Builds every project and runs the xunit tests under Mono and Xvfb.
# Prints xunit's totals as one closing line "N passed, M failed"; fails when the build or a test fails.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build tests/Search.Tests.csproj -c Release -nologo -v q || exit 1
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=tests/bin/Release/net48
mkdir -p tests/results
export PELDEBEX_SETTINGS_DIR=$(mktemp -d)
export MONO_IOMAP=all
timeout 1200 xvfb-run -a -s "-screen 0 1280x900x24" mono "$runner" "$out/Search.Tests.dll" -noshadow -parallel none -xml tests/results/results.xml
code=$?
if [ -f tests/results/results.xml ]; then
  total=$(grep -o '<assembly [^>]*' tests/results/results.xml | grep -o ' total="[0-9]*"' | grep -o '[0-9]*')
  failed=$(grep -o '<assembly [^>]*' tests/results/results.xml | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*')
  errors=$(grep -o '<assembly [^>]*' tests/results/results.xml | grep -o ' errors="[0-9]*"' | grep -o '[0-9]*')
  skipped=$(grep -o '<assembly [^>]*' tests/results/results.xml | grep -o ' skipped="[0-9]*"' | grep -o '[0-9]*')
  failed=$((failed + errors))
  echo "$((total - failed - skipped)) passed, $failed failed"
  [ "$failed" = 0 ] && [ "$total" -gt 0 ] && [ "$code" = 0 ] || exit 1
else
  echo "0 passed, 1 failed"
  exit 1
fi
