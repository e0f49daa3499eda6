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
from xml.sax.saxutils import escape

import standin
from standin import envelope, fault, flatten, local, soap_call

NS = "http://sap.com/xi/SAPGlobal20/Global"
REQUEST = "ServiceRequestERPCreateRequest_sync"
CONFIRMATION = "ServiceRequestERPCreateConfirmation_sync"
REQUIRED = ("ServiceRequest/TypeCode", "ServiceRequest/BuyerDocument/BuyerDocumentID")


def confirm(params):
    """Returns the service request ID ('' when not created) and the log items (TypeID, SeverityCode, Note)."""
    missing = [field for field in REQUIRED if not (params.get(field) or "").strip()]
    if missing:
        return "", [("SR_CREATE/001", "3", "Field %s is missing" % field) for field in missing]
    sr_id = "SR-" + params[REQUIRED[1]].strip()
    return sr_id, [("SR_CREATE/000", "1", "Service request %s of type %s created"
                    % (sr_id, params[REQUIRED[0]].strip()))]


class Handler(standin.Handler):
    def do_POST(self):
        body = self.body()
        auth = self.headers.get("Authorization") or ""
        if not auth.startswith("Basic "):
            self.reply(401, b"", ("WWW-Authenticate", 'Basic realm="SAP ERP"'))
            return
        record = {"operation": None, "soapAction": (self.headers.get("SOAPAction") or "").strip('"'),
                  "path": self.path, "user": base64.b64decode(auth[6:]).decode("utf-8").split(":", 1)[0],
                  "params": {}}
        call = soap_call(body)
        if call is None or local(call.tag) != REQUEST:
            record["fault"] = "No %s in the request" % REQUEST
            status, data = 500, fault(record["fault"])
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
        self.record_and_reply(record, status, data)


if __name__ == "__main__":
    standin.serve(Handler)
