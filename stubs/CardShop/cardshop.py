#!/usr/bin/env python3
"""Stand-in for the vendor's card shop, which can't be had here.

An HTTPS server on 127.0.0.1:443 (the address setup.sh points cards.dratevel.example at) that
answers each GET of /ssomobile/downloadcard/ with a new card in the form CardsManager.DownloadCard
reads: OK;<id>;'<content>';'<secure code>'. Ids count up from the start value given on the
command line; the content has one character per cell of the basic password matrix (242), drawn
at random from letters and digits; the secure code is a few random characters. Any other path
answers with an error.

    python3 cardshop.py START_ID [PORT]
"""
import http.server
import os
import secrets
import ssl
import string
import sys
import threading

CELLS = 242
SECURE_CODE_LENGTH = 4
ALPHABET = string.ascii_letters + string.digits
TLS = os.path.join(os.path.dirname(os.path.abspath(__file__)), "tls")


class CardShop(http.server.BaseHTTPRequestHandler):
    next_id = 0
    lock = threading.Lock()

    def do_GET(self):
        if self.path == "/ssomobile/downloadcard/":
            with CardShop.lock:
                card_id = CardShop.next_id
                CardShop.next_id += 1
            content = "".join(secrets.choice(ALPHABET) for _ in range(CELLS))
            secure_code = "".join(secrets.choice(ALPHABET) for _ in range(SECURE_CODE_LENGTH))
            self.answer(200, "OK;%d;'%s';'%s'" % (card_id, content, secure_code))
        else:
            self.answer(404, "ERROR;unknown request")

    def answer(self, status, text):
        body = text.encode("ascii")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    CardShop.next_id = int(sys.argv[1])
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 443
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(os.path.join(TLS, "server.crt"), os.path.join(TLS, "server.key"))
    server = http.server.ThreadingHTTPServer(("127.0.0.1", port), CardShop)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    print("Card shop stand-in on https://127.0.0.1:%d, next card id %d" % (port, CardShop.next_id), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
