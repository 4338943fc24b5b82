#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, SQLite), builds the solution into bin/ and runs the tests
# under Mono inside Xvfb.
set -euo pipefail
cd "$(dirname "$0")"

packages=""
command -v mono >/dev/null || packages="$packages mono-complete"
command -v xvfb-run >/dev/null || packages="$packages xvfb xauth"
ldconfig -p | grep -q libsqlite3.so.0 || packages="$packages libsqlite3-0"
if [ -n "$packages" ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

dotnet build Security.sln
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Security.Tests.dll "$@"
