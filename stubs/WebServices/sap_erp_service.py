#!/usr/bin/env python3
# Stand-in for the SAP ERP service ServiceRequestERPCreateRequestConfirmation_Out_V1 (SOAP 1.1, document/bare,
# namespace http://sap.com/xi/SAPGlobal20/Global), which can't be had here. It answers the one operation that
# src/SapRequestService/Reference.cs calls, CallServiceRequestERPCreateRequestConfirmation_Out_V1, and asks
# for HTTP basic authentication like the real endpoint. The answer comes from the request: a service request
# with a TypeCode and a BuyerDocument/BuyerDocumentID is confirmed with ID "SR-<BuyerDocumentID>" and an
# info log item; a request lacking either gets no ID and an error log item (severity 3) for each missing
# field. Every request is appended to the record file as one JSON line:
# {"operation", "soapAction", "path", "user", "params": {"ServiceRequest/TypeCode": ..., ...}, "id", "log"}.
# Usage: python3 sap_erp_service.py PORT RECORD_FILE   (PORT 0 picks a free port; the port is printed)
import base64
import json
import sys
import threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

NS = "http://sap.com/xi/SAPGlobal20/Global"
SOAP_NS = "http://schemas.xmlsoap.org/soap/envelope/"
REQUEST = "ServiceRequestERPCreateRequest_sync"
CONFIRMATION = "ServiceRequestERPCreateConfirmation_sync"
REQUIRED = ("ServiceRequest/TypeCode", "ServiceRequest/BuyerDocument/BuyerDocumentID")

lock = threading.Lock()


def local(tag):
    return tag.rsplit("}", 1)[-1]


def flatten(element, prefix, out):
    for name, value in element.attrib.items():
        out[prefix + "@" + local(name)] = value
    children = list(element)
    if not children:
        if prefix:
            out[prefix] = element.text or ""
        return
    names = [local(child.tag) for child in children]
    seen = {}
    for child, name in zip(children, names):
        if names.count(name) > 1:
            seen[name] = seen.get(name, 0) + 1
            name += "[%d]" % seen[name]
        flatten(child, (prefix + "/" if prefix else "") + name, out)


def confirm(params):
    """Returns the service request ID ('' when not created) and the log items (TypeID, SeverityCode, Note)."""
    missing = [field for field in REQUIRED if not (params.get(field) or "").strip()]
    if missing:
        return "", [("SR_CREATE/001", "3", "Field %s is missing" % field) for field in missing]
    sr_id = "SR-" + params[REQUIRED[1]].strip()
    return sr_id, [("SR_CREATE/000", "1", "Service request %s of type %s created"
                    % (sr_id, params[REQUIRED[0]].strip()))]


def envelope(content):
    return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s</soap:Body>'
            '</soap:Envelope>' % (SOAP_NS, content)).encode("utf-8")


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        auth = self.headers.get("Authorization") or ""
        if not auth.startswith("Basic "):
            self.reply(401, b"", ("WWW-Authenticate", 'Basic realm="SAP ERP"'))
            return
        record = {"operation": None, "soapAction": (self.headers.get("SOAPAction") or "").strip('"'),
                  "path": self.path, "user": base64.b64decode(auth[6:]).decode("utf-8").split(":", 1)[0],
                  "params": {}}
        try:
            call = list(ET.fromstring(body).find("{%s}Body" % SOAP_NS))[0]
        except (ET.ParseError, TypeError, IndexError):
            call = None
        if call is None or local(call.tag) != REQUEST:
            record["fault"] = "No %s in the request" % REQUEST
            status, data = 500, envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s"
                                         "</faultstring><detail/></soap:Fault>" % record["fault"])
        else:
            record["operation"] = "CallServiceRequestERPCreateRequestConfirmation_Out_V1"
            flatten(call, "", record["params"])
            sr_id, log = confirm(record["params"])
            record["id"], record["log"] = sr_id, log
            items = "".join("<Item><TypeID>%s</TypeID><SeverityCode>%s</SeverityCode><Note>%s</Note></Item>"
                            % (escape(t), escape(s), escape(n)) for t, s, n in log)
            status, data = 200, envelope('<n0:%s xmlns:n0="%s"><ServiceRequest><ID>%s</ID></ServiceRequest>'
                                         '<Log>%s</Log></n0:%s>' % (CONFIRMATION, NS, escape(sr_id), items,
                                                                    CONFIRMATION))
        # Recorded before answering, so a caller that has its answer finds the record in the file.
        with lock, open(self.server.record_file, "a", encoding="utf-8") as f:
            f.write(json.dumps(record) + "\n")
        self.reply(status, data)

    def reply(self, status, data, *headers):
        self.send_response(status)
        for name, value in headers:
            self.send_header(name, value)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    if len(sys.argv) != 3:
        sys.exit("usage: sap_erp_service.py PORT RECORD_FILE")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.record_file = sys.argv[2]
    print(server.server_address[1], flush=True)
    server.serve_forever()
