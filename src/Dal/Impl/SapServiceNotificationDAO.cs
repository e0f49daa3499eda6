/*
 * Stores and reads SAP service notifications: single rows by id or by business-object id, and all
 * notifications of a support case as a table.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class SapServiceNotificationDAO : AbstractDAO, ISapServiceNotificationDAO
    {
        public SapServiceNotification LoadSapServiceNotificationById(long _id)
        {
            return LoadById<SapServiceNotification>(_id);
        }

        public SapServiceNotification LoadSapServiceNotificationByBoId(string _boId)
        {
            return LoadSingle<SapServiceNotification>("SELECT * FROM tbSapServiceNotification WHERE boSapServiceNotificationId = @p0", _boId);
        }

        public void SaveSapServiceNotification(SapServiceNotification _sapServiceNotification)
        {
            SaveObject(_sapServiceNotification);
        }

        public DataTable LoadSapServiceNotificationsByCaseId(long _caseId)
        {
            // Oldest first by dateCreated; notifications created at the same moment have no set
            // order among themselves.
            return Query("SELECT * FROM tbSapServiceNotification WHERE tbSupportCase_ID = @p0 ORDER BY dateCreated", _caseId);
        }
    }
}
