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
from urllib.parse import parse_qsl

import standin
from standin import lock

tickets = {}   # ticket id -> list of notes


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


class Handler(standin.Handler):
    content_type = "text/plain; charset=utf-8"

    def do_POST(self):
        body = self.body().decode("utf-8")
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
        self.record_and_reply(record, status, data)


if __name__ == "__main__":
    standin.serve(Handler)
