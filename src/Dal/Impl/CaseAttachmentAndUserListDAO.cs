/*
 * Builds one case's attachment list as a DataTable, with CaseQueryFilter collecting the conditions
 * and their bound values.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CaseAttachmentAndUserListDAO : AbstractDAO, ICaseAttachmentAndUserListDAO
    {
        /// <summary>
        /// The attachments without their content, with the names of their users.
        /// </summary>
        public DataTable LoadCaseAttachmentAndUserList(Case _case, bool _showPrivate, string _sortColumn, string _sortOrder)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // The private flag is bound as a parameter. True makes the OR hold for every row, and
            // false keeps only rows with isPrivate false.
            filter.Add("a.tbSupportCase_ID = " + filter.P(_case)).Add("(" + filter.P(_showPrivate) + " OR a.isPrivate = false)");
            // The LEFT JOIN keeps attachments without a user, with their name columns null.
            string sql = "SELECT a.tbCaseAttachment_ID, a.boAttachmentId, a.title, a.filename, a.size, a.contentType, a.dateCreated, a.isPrivate, a.isInFileSystem,"
                         + " a.tbSupportCase_ID, a.tbUser_ID, u.loginName, u.firstName, u.lastName FROM tbCaseAttachment a LEFT JOIN tbUser u ON u.tbUser_ID = a.tbUser_ID" + filter.Where;
            // filter.Values carries the case id and the flag in the order P handed out their
            // placeholders. The sort falls back to dateCreated.
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
        }
    }
}
