/*
 * Declares storage and lookup of EightDReportAttachment objects. An attachment can be found by
 * numeric id, or by report plus business attachment id. All attachments of one report are
 * available as an IList, or as a DataTable sorted by the given column and direction. Attachments
 * can also be saved and deleted.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for IEightDReportAttachmentManager.
    /// </summary>
    public interface IEightDReportAttachmentManager
    {
        EightDReportAttachment GetEightDReportAttachmentById(long _id);
        void SaveEightDReportAttachment(EightDReportAttachment _eightDReportAttachment);
        void DeleteEightDReportAttachment(EightDReportAttachment _eightDReportAttachment);
        IList GetEightDReportAttachmentsByEightDReport(EightDReport _eightDReport);
        DataTable GetEightDReportAttachmentsByEightDReportInDataTable(EightDReport _eightDReport, string _sortColumn,
                                                                      string _sortDirection);
        EightDReportAttachment GetAttachmentByEightDReportAndBOId(EightDReport _eightDReport, string _boAttachmentId);
    }
}
