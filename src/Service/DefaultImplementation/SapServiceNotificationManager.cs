/*
 * Reads SAP service notifications by id, by business-object id or per case, passing each request
 * directly to the injected DAO. Saving adds two steps for a notification that is not yet
 * persisted: the creation time is stamped in UTC and a case history entry is written. The DAO save
 * follows in both cases.
 */
using System;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class SapServiceNotificationManager : ISapServiceNotificationManager
    {
        public ISapServiceNotificationDAO SapServiceNotificationDAO { private get; set; }

        public ICaseHistoryEntryManager CaseHistoryEntryManager { private get; set; }

        public SapServiceNotification GetSapServiceNotificationById(long _id)
        {
            return SapServiceNotificationDAO.LoadSapServiceNotificationById(_id);
        }

        public SapServiceNotification GetSapServiceNotificationByBoId(string _boId)
        {
            return SapServiceNotificationDAO.LoadSapServiceNotificationByBoId(_boId);
        }

        public void SaveSapServiceNotification(SapServiceNotification _sapServiceNotification)
        {
            // Only unsaved notifications are stamped and logged to the case history, so saving an
            // existing one again changes neither DateCreated nor the history. The history entry is
            // requested before the DAO save runs.
            if(_sapServiceNotification.isPersistent() == false)
            {
                _sapServiceNotification.DateCreated = DateTime.UtcNow;
                CaseHistoryEntryManager.CreateCaseHistoryEntryOnSapServiceNotificationCreated(_sapServiceNotification, _sapServiceNotification.Case);
            }
            SapServiceNotificationDAO.SaveSapServiceNotification(_sapServiceNotification);
        }

        public DataTable GetSapServiceNotificationsByCaseId(long _caseId)
        {
            return SapServiceNotificationDAO.LoadSapServiceNotificationsByCaseId(_caseId);
        }
    }
}
