/*
 * Declares a request flow: build an SrvcReqERPCrteReqMsg_s_V1 message for a case from the XML
 * mapping configuration, check that the service URL is configured, then call the service with that
 * message and the case.
 */
using System;
using CalsaVel.Domain;
using CalsaVel.SapRequestService;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface ISapRequestServiceManager
    {
        SrvcReqERPCrteReqMsg_s_V1 ParseSapRequestXmlMappingConfiguration(Case _case);
        
        Boolean IsSapRequestServiceUrlConfigured();
        
        SapNotificationServiceResponseContainer CallSapRequestServiceForCase(SrvcReqERPCrteReqMsg_s_V1 _srvcReqErpCrteReqMsgSV1, Case _case);
    }
}
