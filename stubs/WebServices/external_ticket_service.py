#!/usr/bin/env python3
# Stand-in for the external ticket service (the back office's ticket system at the ExternalTicketService.url
# setting) that CommunicationManagerWebServiceSupport hands forward schedules of changes and problem notes to,
# which can't be had here. It answers the two form POSTs that the library sends: <base>/create with
# Reference_Key, Source, Summary, Description (and TH_Action_Log for a problem note) is answered with a new
# ticket id "TK<n>" as plain text; <base>/update with TK_Case_ID, Reference_Key and TH_Action_Log adds the note
# to that ticket and is answered "OK". A create without Reference_Key gets HTTP 400, an update of a ticket it
# did not create HTTP 404. Every request is appended to the record file as one JSON line:
# {"operation", "path", "fields": {...}, "answer"} or {..., "error"}.
# Usage: python3 external_ticket_service.py PORT RECORD_FILE   (PORT 0 picks a free port; the port is printed)
import json
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl

tickets = {}   # ticket id -> list of notes
lock = threading.Lock()


class Refused(Exception):
    def __init__(self, status, message):
        Exception.__init__(self, message)
        self.status = status


def answer(operation, fields):
    with lock:
        if operation == "create":
            if not fields.get("Reference_Key"):
                raise Refused(400, "Reference_Key is missing")
            ticket = "TK%d" % (len(tickets) + 1)
            tickets[ticket] = [fields["TH_Action_Log"]] if fields.get("TH_Action_Log") else []
            return ticket
        if operation == "update":
            ticket = fields.get("TK_Case_ID") or ""
            if ticket not in tickets:
                raise Refused(404, "Unknown ticket " + ticket)
            tickets[ticket].append(fields.get("TH_Action_Log") or "")
            return "OK"
    raise Refused(404, "Unknown operation " + operation)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        fields = dict(parse_qsl(body, keep_blank_values=True))
        operation = self.path.rstrip("/").rsplit("/", 1)[-1]
        record = {"operation": operation, "path": self.path, "fields": fields}
        try:
            result = answer(operation, fields)
            record["answer"] = result
            status, data = 200, result.encode("utf-8")
        except Refused as refused:
            record["error"] = str(refused)
            status, data = refused.status, str(refused).encode("utf-8")
        # Recorded before answering, so a caller that has its answer finds the record in the file.
        with lock, open(self.server.record_file, "a", encoding="utf-8") as f:
            f.write(json.dumps(record) + "\n")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    if len(sys.argv) != 3:
        sys.exit("usage: external_ticket_service.py PORT RECORD_FILE")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.record_file = sys.argv[2]
    print(server.server_address[1], flush=True)
    server.serve_forever()
