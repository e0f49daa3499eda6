/*
 * Loads, saves and deletes 8D report attachments as entities, and lists a report's attachments
 * either as entities or as a DataTable for display. The DataTable query selects only the metadata
 * columns, leaving out the content, and joins the names of the attachment's user. Its WHERE
 * clause, parameters and ORDER BY come from a CaseQueryFilter.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class EightDReportAttachmentDAO : AbstractDAO, IEightDReportAttachmentDAO
    {
        public EightDReportAttachment LoadById(long _id)
        {
            return LoadById<EightDReportAttachment>(_id);
        }

        public void Save(EightDReportAttachment _eightDReportAttachment)
        {
            SaveObject(_eightDReportAttachment);
        }

        public void Delete(EightDReportAttachment _eightDReportAttachment)
        {
            DeleteObject(_eightDReportAttachment);
        }

        public IList LoadEightDReportAttachmentsByEightDReport(EightDReport _eightDReport)
        {
            // The ID breaks ties between attachments created at the same time, so the order stays
            // the same between calls.
            return LoadCollection<EightDReportAttachment>("SELECT * FROM tb8DReportAttachment WHERE tb8DReport_ID = @p0 ORDER BY dateCreated, tb8DReportAttachment_ID", _eightDReport);
        }

        /// <summary>
        /// The attachments without their content, with the names of their user.
        /// </summary>
        public DataTable LoadEightDReportAttachmentsByEightDReportInDataTable(EightDReport _report, string _sortColumn, string _sortDirection)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            filter.Add("a.tb8DReport_ID = " + filter.P(_report.Id));
            // The LEFT JOIN keeps attachments whose user is null or has no row, with null name
            // columns.
            string sql = "SELECT a.tb8DReportAttachment_ID, a.tb8DReport_ID, a.boAttachmentId, a.dateCreated, a.title, a.filename, a.size, a.contentType, a.isPrivate, a.isInFileSystem,"
                         + " a.tbUser_ID, u.loginName, u.firstName, u.lastName FROM tb8DReportAttachment a LEFT JOIN tbUser u ON u.tbUser_ID = a.tbUser_ID" + filter.Where;
            // The filter's Values are passed with the SQL it built, so the parameters line up with
            // the condition added above.
            return Query(filter.Sorted(sql, _sortColumn, _sortDirection, "dateCreated", 0), filter.Values);
        }

        public EightDReportAttachment LoadByEightDReportAndBOId(EightDReport _eightDReport, string _boAttachmentId)
        {
            // The BO attachment ID is looked up within the one report only.
            return LoadSingle<EightDReportAttachment>("SELECT * FROM tb8DReportAttachment WHERE tb8DReport_ID = @p0 AND boAttachmentId = @p1", _eightDReport, _boAttachmentId);
        }
    }
}
