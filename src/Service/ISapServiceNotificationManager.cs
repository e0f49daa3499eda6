/*
 * Declares SapServiceNotification lookup by Int64 id or string BO id, saving, and a DataTable of
 * the notifications of a case given by Int64 id.
 */
using System;
using CalsaVel.Domain;
using System.Data;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for ISapServiceNotificationManager.
    /// </summary>
    public interface ISapServiceNotificationManager
    {
        SapServiceNotification GetSapServiceNotificationById(Int64 _id);

        SapServiceNotification GetSapServiceNotificationByBoId(String _boId);
        
        void SaveSapServiceNotification(SapServiceNotification _sapServiceNotification);

        DataTable GetSapServiceNotificationsByCaseId(Int64 _caseId);
    }
}
