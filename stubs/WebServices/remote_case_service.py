#!/usr/bin/env python3
# Stand-in for the remote system's case web service (<RemoteSystemAddress>/WebServices/RemoteCaseService.asmx,
# namespace http://helpdesk.example/webservices), another install of this product that can't be had here.
# It answers the SOAP 1.1 operations that src/RemoteCaseWebservice/Reference.cs calls: GetRemoteUserId,
# SaveRemoteComment, SaveRemoteAttachment, UpdateCreateRemoteIncidentRelation and
# GetRemoteSystemUserActivationStatus. Answers come from what the requests carry: a user's id is derived
# from the user's login name (or e-mail), a user is Active once it was asked for with
# prepareUserForAuthentication=true, Inactive if it was only asked for, None if unknown, Error without
# an e-mail. A call without connection name or access key, or a case call without remoteCaseBoId, gets
# a SOAP fault. Every request is appended to the record file as one JSON line:
# {"operation", "soapAction", "path", "params": {"user/Email": ..., ...}, "answer" or "fault"}.
# Usage: python3 remote_case_service.py PORT RECORD_FILE   (PORT 0 picks a free port; the port is printed)
import json
import sys
import threading
import zlib
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

NS = "http://helpdesk.example/webservices"
SOAP_NS = "http://schemas.xmlsoap.org/soap/envelope/"

users = {}   # key (login name or e-mail, lower case) -> {"id", "email", "prepared"}
lock = threading.Lock()


class Fault(Exception):
    pass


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


def user_key(params):
    key = params.get("user/LoginName") or params.get("user/Email")
    if not key:
        raise Fault("The user has neither a login name nor an e-mail address")
    return key.lower()


def answer(operation, params):
    if not params.get("connectionName") or not params.get("connectionAccessKey"):
        raise Fault("Unknown remote system connection")
    if operation == "GetRemoteUserId":
        key = user_key(params)
        with lock:
            user = users.setdefault(key, {"id": zlib.crc32(key.encode("utf-8")) & 0x7fffffff,
                                          "email": (params.get("user/Email") or "").lower(), "prepared": False})
            if params.get("prepareUserForAuthentication") == "true":
                user["prepared"] = True
        return str(user["id"])
    if operation == "GetRemoteSystemUserActivationStatus":
        email = (params.get("user/Email") or "").lower()
        if not email:
            return "Error"
        with lock:
            known = [u for u in users.values() if u["email"] == email]
        if not known:
            return "None"
        return "Active" if any(u["prepared"] for u in known) else "Inactive"
    if operation in ("SaveRemoteComment", "SaveRemoteAttachment", "UpdateCreateRemoteIncidentRelation"):
        if not params.get("remoteCaseBoId"):
            raise Fault("No remote case given")
        return None
    raise Fault("Unknown operation " + operation)


def envelope(content):
    return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s</soap:Body>'
            '</soap:Envelope>' % (SOAP_NS, content)).encode("utf-8")


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        record = {"operation": None, "soapAction": (self.headers.get("SOAPAction") or "").strip('"'),
                  "path": self.path, "params": {}}
        try:
            try:
                call = list(ET.fromstring(body).find("{%s}Body" % SOAP_NS))[0]
            except (ET.ParseError, TypeError, IndexError):
                raise Fault("No SOAP request body")
            operation = local(call.tag)
            params = {}
            flatten(call, "", params)
            record["operation"], record["params"] = operation, params
            result = answer(operation, params)
            record["answer"] = result
            inner = "" if result is None else "<%sResult>%s</%sResult>" % (operation, escape(result), operation)
            status, data = 200, envelope('<%sResponse xmlns="%s">%s</%sResponse>' % (operation, NS, inner, operation))
        except Fault as fault:
            record["fault"] = str(fault)
            status, data = 500, envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s</faultstring>"
                                         "<detail/></soap:Fault>" % escape(str(fault)))
        # Recorded before answering, so a caller that has its answer finds the record in the file.
        with lock, open(self.server.record_file, "a", encoding="utf-8") as f:
            f.write(json.dumps(record) + "\n")
        self.reply(status, data)

    def reply(self, status, data):
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    if len(sys.argv) != 3:
        sys.exit("usage: remote_case_service.py PORT RECORD_FILE")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.record_file = sys.argv[2]
    print(server.server_address[1], flush=True)
    server.serve_forever()
