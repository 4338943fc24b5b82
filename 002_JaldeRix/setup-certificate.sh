#!/usr/bin/env bash
# Puts the service's TLS certificate, subject "Dratevel NIM", with its private key into Mono's
# LocalMachine "My" store, where MainServer looks for it. Does nothing when it is there already.
set -euo pipefail
if certmgr -list -c -m My 2>/dev/null | grep -q "CN=Dratevel NIM"; then
	exit 0
fi
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
password=$(openssl rand -hex 16)
openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Dratevel NIM" \
	-keyout "$work/key.pem" -out "$work/cert.pem" 2>/dev/null
openssl x509 -in "$work/cert.pem" -outform DER -out "$work/cert.cer"
openssl pkcs12 -export -legacy -in "$work/cert.pem" -inkey "$work/key.pem" \
	-out "$work/key.pfx" -passout "pass:$password"
certmgr -add -c -m My "$work/cert.cer" >/dev/null
certmgr -importKey -c -m -p "$password" My "$work/key.pfx" >/dev/null
