/*
 * Reads the history entries of one case for display, each with the login and name of the user who
 * made it and of the substitute user, as a flat table and oldest first.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseHistoryEntryAndUserListDAO : AbstractDAO, ICaseHistoryEntryAndUserListDAO
    {
        /// <summary>
        /// The entries without their content, with the names of their user and substitute.
        /// </summary>
        public DataTable LoadCaseHistoryEntryAndUserListAndOrderByDateCreated(Case _case)
        {
            // Both user joins are LEFT JOINs, so an entry with no user or no substitute still
            // appears with NULL names. The substitute columns are renamed so they don't clash with
            // the user's. Ordering by id after dateCreated keeps entries with the same timestamp
            // in a fixed order.
            return Query("SELECT h.tbCaseHistoryEntry_ID, h.boCaseHistoryEntryId, h.field, h.changeText, h.changeTextFallback, h.dateCreated, h.filename, h.size, h.contentType,"
                         + " h.tbSupportCase_ID, h.tbUser_ID, u.loginName, u.firstName, u.lastName, h.tbSubstituteUser_ID, su.loginName AS substituteLoginName,"
                         + " su.firstName AS substituteFirstName, su.lastName AS substituteLastName FROM tbCaseHistoryEntry h LEFT JOIN tbUser u ON u.tbUser_ID = h.tbUser_ID"
                         + " LEFT JOIN tbUser su ON su.tbUser_ID = h.tbSubstituteUser_ID WHERE h.tbSupportCase_ID = @p0 ORDER BY h.dateCreated, h.tbCaseHistoryEntry_ID", _case);
        }
    }
}
