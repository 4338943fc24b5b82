#!/usr/bin/env bash
# Setup for the card shop stand-in: points cards.dratevel.example at 127.0.0.1 and makes the
# shop's certificate (subjectAltName DNS:cards.dratevel.example) with a local certificate
# authority, which Mono is made to trust, since the service accepts only certificates without
# policy errors. The keys stay in stubs/CardShop/tls/, made once.
set -euo pipefail
tls="$(cd "$(dirname "$0")" && pwd)/tls"
grep -q " cards.dratevel.example$" /etc/hosts || echo "127.0.0.1 cards.dratevel.example" >> /etc/hosts
if [ ! -f "$tls/server.crt" ]; then
	mkdir -p "$tls"
	# A name of its own, so that no authority made for another checkout stands in its place in
	# Mono's store, which keeps one file per name.
	openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Card shop stand-in CA $(openssl rand -hex 4)" \
		-keyout "$tls/ca.key" -out "$tls/ca.crt" 2>/dev/null
	openssl req -newkey rsa:2048 -nodes -subj "/CN=cards.dratevel.example" \
		-keyout "$tls/server.key" -out "$tls/server.csr" 2>/dev/null
	echo "subjectAltName=DNS:cards.dratevel.example" > "$tls/server.ext"
	openssl x509 -req -in "$tls/server.csr" -CA "$tls/ca.crt" -CAkey "$tls/ca.key" -CAcreateserial \
		-days 3650 -extfile "$tls/server.ext" -out "$tls/server.crt" 2>/dev/null
fi
# cert-sync makes Mono's store hold what the bundle holds, so the system's authorities go with it.
cat /etc/ssl/certs/ca-certificates.crt "$tls/ca.crt" > "$tls/bundle.crt"
cert-sync "$tls/bundle.crt" >/dev/null
