/*
 * Declares the service for EightDReportMeasure objects: save, load by id and delete. Measures of a
 * report can be listed overall or filtered by a discriminator string, as an IList or a sorted
 * DataTable. Other members compute the next escalation date and update measure status from a
 * RequestForChange or a completed report. The service also runs read-only checks and selects and
 * mails measures due for escalation.
 */
using System.Collections;
using System.Data;
using CalsaVel.Domain;


namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for IEightDReportMeasureManager .
    /// </summary>
    public interface IEightDReportMeasureManager
    {
        void Save(EightDReportMeasure _measure);
        EightDReportMeasure GetMeasureById(long _id);
        void DeleteMeasure(EightDReportMeasure _eightDReportMeasure);
        IList GetAllMeasuresByDiscriminatorAndEightDReport(string _discriminator, EightDReport _report);
        DataTable GetAllMeasuresByDiscriminatorAndEightDReportInDataTable(string _discriminator, EightDReport _report,
                                                                                 string _sortColumn, string _sortDirection);
        IList GetAllMeasuresByEightDReport(EightDReport _report);
        /// <summary>
        /// Returns an EightDReportMeasure instead of void, so callers receive the result through
        /// the return value.
        /// </summary>
        EightDReportMeasure CalculateNextEscalationDate(EightDReportMeasure _measure);
        DataTable GetAllMeasuresByEightDReportInDataTable(EightDReport _report, string _sortColumn, string _sortDirection);
        /// <summary>
        /// Receives the current and the previous RequestForChange.
        /// </summary>
        void UpdateMeasureStatusFromRequestForChange(RequestForChange _requestForChange, RequestForChange _oldRequestForchange);
        void UpdateMeasureStatusFromEightDReportWhenStatusCompleteIsSet(EightDReport _currentEightDReport);
        bool CheckIfEightDReportMeasureIsReadOnly(EightDReportMeasure _currentEightDReportMeasure, EightDReport _currentEightDReport);
        /// <summary>
        /// Overload taking the measure status as an int and the RequestForChange id as a long in
        /// place of the measure object.
        /// </summary>
        bool CheckIfEightDReportMeasureIsReadOnly(int _eightDReportMeasureStatus, long _tbRequestForChangeID, EightDReport _currentEightDReport);
        bool CheckIfEightDReportMeasureExistingWithStatusOpenOrComplete(EightDReport _currentEightDReport);
        IList GetEightDReportMeasuresMeetingRequirementsForEscalation();
        void SendMeasureEscalationMailAndCreateHistoryEntry(EightDReportMeasure _currentMeasure);
    }
}
