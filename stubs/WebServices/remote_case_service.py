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
import zlib
from xml.sax.saxutils import escape

import standin
from standin import envelope, fault, flatten, local, lock, soap_call

NS = "http://helpdesk.example/webservices"

users = {}   # key (login name or e-mail, lower case) -> {"id", "email", "prepared"}


class Fault(Exception):
    pass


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


class Handler(standin.Handler):
    def do_POST(self):
        body = self.body()
        record = {"operation": None, "soapAction": (self.headers.get("SOAPAction") or "").strip('"'),
                  "path": self.path, "params": {}}
        try:
            call = soap_call(body)
            if call is None:
                raise Fault("No SOAP request body")
            operation = local(call.tag)
            params = {}
            flatten(call, "", params)
            record["operation"], record["params"] = operation, params
            result = answer(operation, params)
            record["answer"] = result
            inner = "" if result is None else "<%sResult>%s</%sResult>" % (operation, escape(result), operation)
            status, data = 200, envelope('<%sResponse xmlns="%s">%s</%sResponse>' % (operation, NS, inner, operation))
        except Fault as refused:
            record["fault"] = str(refused)
            status, data = 500, fault(str(refused))
        self.record_and_reply(record, status, data)


if __name__ == "__main__":
    standin.serve(Handler)
