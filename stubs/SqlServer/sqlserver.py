#!/usr/bin/env python3
"""Plain stand-in for SQL Server, which can't be had here; it runs no SQL.

It speaks TDS 7.4 on 127.0.0.1 at the given port to Mono's SqlClient: PRELOGIN is answered
without encryption, LOGIN7 with SQL credentials with a login acknowledgement, and each SQL batch
is answered as done and appended to the log file, followed by a line "GO". Transaction requests
are answered the same way and logged as BEGIN, COMMIT or ROLLBACK TRANSACTION.

    python3 sqlserver.py PORT LOGFILE
"""
import socketserver
import struct
import sys
import threading

PRELOGIN, LOGIN7, SQL_BATCH, RESPONSE, TRANSACTION = 0x12, 0x10, 0x01, 0x04, 0x0E
TRANSACTION_REQUESTS = {5: "BEGIN TRANSACTION", 7: "COMMIT TRANSACTION", 8: "ROLLBACK TRANSACTION"}
TDS_7_4 = b"\x74\x00\x00\x04"
log_lock = threading.Lock()


def b_varchar(text):
    return bytes([len(text)]) + text.encode("utf-16-le")


def token(kind, data):
    return bytes([kind]) + struct.pack("<H", len(data)) + data


def done():
    # DONE token: final, no count, current command 0, row count 0.
    return b"\xfd" + struct.pack("<HHQ", 0, 0, 0)


class TdsConnection(socketserver.BaseRequestHandler):
    def read_exactly(self, count):
        data = b""
        while len(data) < count:
            chunk = self.request.recv(count - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def read_message(self):
        """One message of one or more packets: its type and payload."""
        payload = b""
        while True:
            kind, status, length = struct.unpack(">BBH", self.read_exactly(4))
            self.read_exactly(4)
            payload += self.read_exactly(length - 8)
            if status & 0x01:
                return kind, payload

    def send(self, payload):
        self.request.sendall(struct.pack(">BBHHBB", RESPONSE, 0x01, len(payload) + 8, 0, 1, 0) + payload)

    def prelogin_answer(self):
        options = [(0x00, b"\x0f\x00\x07\xd0\x00\x00"),  # version
                   (0x01, b"\x02"),                      # encryption not supported
                   (0x02, b"\x00"),                      # instance matches
                   (0x03, b""),                          # thread id
                   (0x04, b"\x00")]                      # no MARS
        offset = 5 * len(options) + 1
        header, data = b"", b""
        for option, value in options:
            header += struct.pack(">BHH", option, offset + len(data), len(value))
            data += value
        return header + b"\xff" + data

    def login_answer(self):
        ack = b"\x01" + TDS_7_4 + b_varchar("Microsoft SQL Server") + b"\x0f\x00\x07\xd0"
        database = b"\x01" + b_varchar("DRATEVEL_NIM") + b_varchar("master")
        packet_size = b"\x04" + b_varchar("4096") + b_varchar("4096")
        return token(0xAD, ack) + token(0xE3, database) + token(0xE3, packet_size) + done()

    def handle(self):
        try:
            while True:
                kind, payload = self.read_message()
                if kind == PRELOGIN:
                    self.send(self.prelogin_answer())
                elif kind == LOGIN7:
                    self.send(self.login_answer())
                elif kind in (SQL_BATCH, TRANSACTION):
                    # The batch text or the request type follows the ALL_HEADERS block, whose first
                    # DWORD is its length.
                    headers = struct.unpack("<I", payload[:4])[0]
                    if kind == SQL_BATCH:
                        text = payload[headers:].decode("utf-16-le")
                    else:
                        text = TRANSACTION_REQUESTS[struct.unpack("<H", payload[headers:headers + 2])[0]]
                    with log_lock, open(self.server.log_file, "a", encoding="utf-8") as log:
                        log.write(text + "\nGO\n")
                    self.send(done())
                else:
                    self.send(done())
        except (EOFError, ConnectionResetError):
            pass


class TdsServer(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    port, log_file = int(sys.argv[1]), sys.argv[2]
    server = TdsServer(("127.0.0.1", port), TdsConnection)
    server.log_file = log_file
    print("SQL Server stand-in on 127.0.0.1:%d, logging batches to %s" % (port, log_file), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
