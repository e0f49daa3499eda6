# The parts that the stand-ins in this folder (remote_case_service.py, sap_erp_service.py and
# external_ticket_service.py, each standing in for a web service that can't be had here) share: the XML
# helpers, the SOAP 1.1 envelope and fault, the handler that records each request as one JSON line of the
# record file before answering it, and the start-up: bind 127.0.0.1 at the port given (0 picks a free
# port), print the port, serve. Each stand-in imports it from beside itself.
import json
import os
import sys
import threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

SOAP_NS = "http://schemas.xmlsoap.org/soap/envelope/"

lock = threading.Lock()   # guards the stand-in's state and its record file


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


def soap_call(body):
    """The first element in the SOAP body of the request, None if there is none."""
    try:
        return list(ET.fromstring(body).find("{%s}Body" % SOAP_NS))[0]
    except (ET.ParseError, TypeError, IndexError):
        return None


def envelope(content):
    return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s</soap:Body>'
            '</soap:Envelope>' % (SOAP_NS, content)).encode("utf-8")


def fault(message):
    return envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s</faultstring>"
                    "<detail/></soap:Fault>" % escape(message))


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    content_type = "text/xml; charset=utf-8"

    def body(self):
        return self.rfile.read(int(self.headers.get("Content-Length", 0)))

    def record_and_reply(self, record, status, data):
        # Recorded before answering, so a caller that has its answer finds the record in the file.
        with lock, open(self.server.record_file, "a", encoding="utf-8") as f:
            f.write(json.dumps(record) + "\n")
        self.reply(status, data)

    def reply(self, status, data, *headers):
        self.send_response(status)
        for name, value in headers:
            self.send_header(name, value)
        self.send_header("Content-Type", self.content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


def serve(handler):
    """Runs the stand-in as `python3 FILE PORT RECORD_FILE`."""
    if len(sys.argv) != 3:
        sys.exit("usage: %s PORT RECORD_FILE" % os.path.basename(sys.argv[0]))
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), handler)
    server.record_file = sys.argv[2]
    print(server.server_address[1], flush=True)
    server.serve_forever()
