#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, SQLite, gcc, OpenSSL, Python), sets up the service's
# certificate and the card shop stand-in's, builds the solution into bin/ and runs the tests under
# Mono inside Xvfb.
set -euo pipefail
cd "$(dirname "$0")"

packages=""
command -v mono >/dev/null || packages="$packages mono-complete"
command -v xvfb-run >/dev/null || packages="$packages xvfb xauth"
ldconfig -p | grep libsqlite3.so.0 >/dev/null || packages="$packages libsqlite3-0"
command -v gcc >/dev/null || packages="$packages gcc"
command -v openssl >/dev/null || packages="$packages openssl"
command -v python3 >/dev/null || packages="$packages python3"
if [ -n "$packages" ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

002_JaldeRix/setup-certificate.sh
stubs/CardShop/setup.sh
dotnet build Security.sln
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Security.Tests.dll "$@"
