#!/usr/bin/env python3
"""Stands in for the HTTP SMS gateway (sms4de) that CommunicationManagerSMS4DESupport sends to:
a GET on the smsURL setting with handynr, text, user, pwd, kdnr and tarif in the query string.
Listens on 127.0.0.1 at the port given, answers each request with "OK" and appends its
parameters as one JSON line to the record file given. Ends when the process that started it ends.

    python3 sms_gateway.py PORT RECORD_FILE
"""
import json
import os
import sys
import threading
import time
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qsl, urlsplit


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        # The library encodes the parameters as ISO-8859-1.
        fields = dict(parse_qsl(urlsplit(self.path).query, keep_blank_values=True, encoding="latin-1"))
        with open(self.server.record_file, "a", encoding="utf-8") as record:
            record.write(json.dumps(fields, ensure_ascii=False) + "\n")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.end_headers()
        self.wfile.write(b"OK")

    def log_message(self, *_args):
        pass


def exit_with_parent():
    parent = os.getppid()
    while os.getppid() == parent:
        time.sleep(0.5)
    os._exit(0)


def main():
    threading.Thread(target=exit_with_parent, daemon=True).start()
    server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.record_file = sys.argv[2]
    server.serve_forever()


if __name__ == "__main__":
    main()
