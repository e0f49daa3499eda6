/*
 * Reads the change history of one 8D report as a DataTable. It joins tbUser twice, once for the
 * entry's user and once for its substitute user. The substitute's columns are renamed with a
 * prefix so the two sets of names do not collide.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class EightDReportHistoryEntryAndUserListDAO : AbstractDAO, IEightDReportHistoryEntryAndUserListDAO
    {
        /// <summary>
        /// The entries of the report without their content, with the names of their user and
        /// substitute user.
        /// </summary>
        public DataTable LoadCaseHistoryEntryAndUserListAndOrderByDateCreated(EightDReport _report)
        {
            // Both joins are LEFT, so an entry without a substitute still appears with null
            // substitute columns; the ID breaks ties between equal dateCreated values.
            return Query("SELECT h.tb8DReportHistoryEntry_ID, h.changeText, h.changeTextFallback, h.dateCreated, h.field, h.size, h.contentType, h.tb8DReport_ID,"
                         + " h.tbUser_ID, u.loginName, u.firstName, u.lastName, h.tbSubstituteUser_ID, s.loginName AS substituteLoginName, s.firstName AS substituteFirstName, s.lastName AS substituteLastName"
                         + " FROM tb8DReportHistoryEntry h LEFT JOIN tbUser u ON u.tbUser_ID = h.tbUser_ID LEFT JOIN tbUser s ON s.tbUser_ID = h.tbSubstituteUser_ID"
                         + " WHERE h.tb8DReport_ID = @p0 ORDER BY h.dateCreated, h.tb8DReportHistoryEntry_ID", _report);
        }
    }
}
