using System;
using System.Data;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
	/// <summary>
	/// Interface ICaseHistoryEntryManager
	/// </summary>
    public interface ICaseHistoryEntryManager
    {

        /// <summary>
        /// Gets the case history entry by id.
        /// </summary>
        /// <param name="_id">The _id.</param>
        /// <returns></returns>
        CalsaVel.Domain.CaseHistoryEntry GetCaseHistoryEntryById(long _id);

        /// <summary>
        /// Retrieves the case history entry with the latest date created for the case strongly typed.
        /// Will only consider case history entries of type caseStatusChanged.
        /// Will only consider case history entries, where the new status was on hold.
        /// </summary>
        /// <param name="_case">The support case.</param>
        /// <returns>
        /// Retrieves the case history entry with the latest date created for the case strongly typed.
        /// If no such entry could be found, null is returned.
        /// </returns>
        CalsaVel.Domain.CaseHistoryEntry GetNewestCaseHistoryEntryForCaseStatusChangeToOnHoldByCase(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Retrieves all case history entries of type caseStatusChanged for a given support case.
        /// </summary>
        /// <param name="_case">The support case.</param>
        /// <returns>
        /// Retrieves all case history entries of type caseStatusChanged for a given support case.
        /// </returns>
        IList GetCaseHistoryEntriesOfTypeCaseStatusChangedByCase(CalsaVel.Domain.Case _case);


        /// <summary>
        /// Saves the case history entry.
        /// </summary>
        /// <param name="_caseHistoryEntry">The _case history entry.</param>
        void SaveCaseHistoryEntry(CalsaVel.Domain.CaseHistoryEntry _caseHistoryEntry);

        /// <summary>
        /// Creates the case history entry on case created.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnCaseCreated(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on case data changed.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnCaseDataChanged(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on datetime considered finished changed.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnDateConsideredFinishedChanged(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on priority class changed.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnPriorityChanged(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on support category changed.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnSupportCategoryChanged(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on support level changed.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnCaseLevelChanged(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry when case status changed.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnCaseStatusChanged(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on user assigned.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnUserAssigned(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on user unassigned.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnUserUnAssigned(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on customer changed.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnCustomerChanged(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on team assigned.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnSupportTeamAssigned(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on team unassigned.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnSupportTeamUnAssigned(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on case CaseMessageCustomer is set.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnCaseMessageCustomerSet(CalsaVel.Domain.Case _case, CalsaVel.Domain.Problem _problem);

        /// <summary>
        /// Creates the case history entry on case CaseMessageCustomer is reset.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnCaseMessageCustomerReset(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on case relation added.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_relatedCase">The _related case.</param>
        /// <param name="_caseRelation">The _case relation.</param>
        void CreateCaseHistoryEntryOnCaseRelationAdded(CalsaVel.Domain.Case _case, CalsaVel.Domain.Case _relatedCase, int _caseRelation);

        /// <summary>
        /// Creates the case history entry on case relation deleted.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_relatedCase">The _related case.</param>
        void CreateCaseHistoryEntryOnCaseRelationDeleted(CalsaVel.Domain.Case _case, CalsaVel.Domain.Case _relatedCase);

        /// <summary>
        /// Creates the case history entry on case case rejected.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_reason">The _reason.</param>
        void CreateCaseHistoryEntryOnCaseRejected(CalsaVel.Domain.Case _case, string _reason);

        /// <summary>
        /// Creates the case history entry on incoming message.
        /// </summary>
        /// <param name="_message">The _message.</param>
        void CreateCaseHistoryEntryOnIncomingMessage(CalsaVel.Domain.Message _message);

        /// <summary>
        /// Creates the case history entry on case response to customer.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_reason">The _reason.</param>
        void CreateCaseHistoryEntryOnCaseResponseToCustomer(CalsaVel.Domain.Case _case, string _reason);

        /// <summary>
        /// Creates the case history entry on automatic mail sent to customer.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_messageContainer">The _message container.</param>
        void CreateCaseHistoryEntryOnAutomaticMailSentToCustomer(CalsaVel.Domain.Case _case, CalsaVel.Support.MessageContainer _messageContainer);

        /// <summary>
        /// Creates the case history entry on case note added.
        /// </summary>
        /// <param name="_caseNote">The _case note.</param>
        void CreateCaseHistoryEntryOnCaseNoteAdded(CalsaVel.Domain.CaseNote _caseNote);

        /// <summary>
        /// Creates the case history entry on case note deleted.
        /// </summary>
        /// <param name="_caseNote">The _case note.</param>
        void CreateCaseHistoryEntryOnCaseNoteDeleted(CalsaVel.Domain.CaseNote _caseNote);

        /// <summary>
        /// Creates the case history entry on owner changed.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnOwnerChanged(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on remote case note added.
        /// </summary>
        /// <param name="_remoteIncidentRelation">The _remote case note.</param>
        void CreateCaseHistoryEntryOnRemoteCaseNoteAdded(CalsaVel.Domain.RemoteIncidentRelation _remoteIncidentRelation);
        /// <summary>
        /// Creates the case history entry on remote case attachment added.
        /// </summary>
        /// <param name="_fileName">Name of the _file.</param>
        /// <param name="_remoteIncidentRelation">The _remote case attachment.</param>
        void CreateCaseHistoryEntryOnRemoteCaseAttachmentAdded(string _fileName, CalsaVel.Domain.RemoteIncidentRelation _remoteIncidentRelation);

        /// <summary>
        /// Creates the case history entry on case attachment added.
        /// </summary>
        /// <param name="_caseAttachment">The _case attachment.</param>
        void CreateCaseHistoryEntryOnCaseAttachmentAdded(CalsaVel.Domain.CaseAttachment _caseAttachment);
        /// <summary>
        /// Creates the case history entry on case attachment deleted.
        /// </summary>
        /// <param name="_caseAttachment">The _case attachment.</param>
        void CreateCaseHistoryEntryOnCaseAttachmentDeleted(CalsaVel.Domain.CaseAttachment _caseAttachment);


        /// <summary>
        /// Creates the case history entry on case quotation created.
        /// </summary>
        /// <param name="_caseQuotation">The _case quotation.</param>
        void CreateCaseHistoryEntryOnCaseQuotationCreated(CalsaVel.Domain.CaseQuotation _caseQuotation);

        /// <summary>
        /// Creates the case history entry on incoming mail (but not the answer).
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_subject">The _subject.</param>
        /// <param name="_content">The _content.</param>
        void CreateCaseHistoryEntryOnMail(CalsaVel.Domain.Case _case, String _subject, byte[] _content);

        /// <summary>
        /// Creates the case history entry on sms.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_to">To.</param>
        /// <param name="_body">The _body.</param>
        void CreateCaseHistoryEntryOnSms(CalsaVel.Domain.Case _case, string _to, string _body);

        /// <summary>
        /// Creates the case history entry on related problem.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_problem">The problem.</param>
        void CreateCaseHistoryEntryOnRelatedProblem(CalsaVel.Domain.Case _case, CalsaVel.Domain.Problem _problem);

        /// <summary>
        /// Creates the problem history entry on related incident.
        /// </summary>
        /// <param name="_problem">The problem.</param>
        /// <param name="_case">The _case.</param>
        void CreateProblemHistoryEntryOnRelatedIncident(CalsaVel.Domain.Problem _problem, CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on related problem removed.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_problem">The problem.</param>
        void CreateCaseHistoryEntryOnRelatedProblemRemoved(CalsaVel.Domain.Case _case, CalsaVel.Domain.Problem _problem);

        /// <summary>
        /// Creates the problem history entry on related incident removed.
        /// </summary>
        /// <param name="_problem">The _problem.</param>
        /// <param name="_case">The _case.</param>
        void CreateProblemHistoryEntryOnRelatedIncidentRemoved(CalsaVel.Domain.Problem _problem, CalsaVel.Domain.Case _case);
        /// <summary>
        /// Creates the case history entry on relation to configuration item deleted.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_configurationItem">The _configuration item.</param>	
        void CreateCaseHistoryEntryOnCaseAndConfigurationItemRelationDeleted(CalsaVel.Domain.Case _case, CalsaVel.Domain.ConfigurationItem _configurationItem);
        /// <summary>
        /// Creates the case history entry on relation to configuration item added.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_configurationItem">The _configuration item.</param>
        void CreateCaseHistoryEntryOnCaseAndConfigurationItemRelationAdded(CalsaVel.Domain.Case _case, CalsaVel.Domain.ConfigurationItem _configurationItem);

        /// <summary>
        /// Creates the case history entry on remote incident creation.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_user">The _user.</param>
        /// <param name="_remoteCaseBoId">The boId of the remote case.</param>
        /// <param name="_remoteSystemDisplayName">The display name of the system where the case was created.</param>
        /// <param name="_isSourceOfRelation">if set to <c>true</c> [is source of relation].</param>
        void CreateCaseHistoryEntryOnRemoteIncidentCreation(CalsaVel.Domain.Case _case, CalsaVel.Domain.User _user, string _remoteCaseBoId, string _remoteSystemDisplayName, bool _isSourceOfRelation);

        /// <summary>
        /// Creates the history entry on time tracking added.
        /// </summary>
        /// <param name="_timeTracking">The _time tracking.</param>
        void CreateHistoryEntryOnTimeTrackingAdded(CalsaVel.Domain.TimeTracking _timeTracking);
        /// <summary>
        /// Creates the history entry on time tracking modified.
        /// </summary>
        /// <param name="_timeTracking">The _time tracking.</param>
        void CreateHistoryEntryOnTimeTrackingModified(CalsaVel.Domain.TimeTracking _timeTracking);
        /// <summary>
        /// Creates the history entry on time tracking deleted.
        /// </summary>
        /// <param name="_timeTracking">The _time tracking.</param>
        void CreateHistoryEntryOnTimeTrackingDeleted(CalsaVel.Domain.TimeTracking _timeTracking);

        /// <summary>
        /// Returns history entries for a raw data export, filtered by support category and its sub
        /// categories, date range, private flag and mandator. When _prepareForGUI is set, the table
        /// is prepared for display rather than for export.
        /// </summary>
        DataTable GetRawDataExport(CalsaVel.Domain.SupportCategory _supportCategory,
                                       System.Collections.IList _currentAndSubCategoryList,
                                       bool _privateCases,
                                       DateTime _startDate,
                                       DateTime _endDate,
                                       string _sortColumn,
                                       string _sortOrder, bool _prepareForGUI,
                                       CalsaVel.Domain.Mandator _mandator);


        /// <summary>
        /// Detail variant of GetRawDataExport taking the same filters, sort and GUI preparation
        /// flag.
        /// </summary>
        DataTable GetRawDataExportDetail(CalsaVel.Domain.SupportCategory _supportCategory,
                                       System.Collections.IList _currentAndSubCategoryList,
                                       bool _privateCases,
                                       DateTime _startDate,
                                       DateTime _endDate,
                                       string _sortColumn,
                                       string _sortOrder, bool _prepareForGUI,
                                       CalsaVel.Domain.Mandator _mandator);


        /// <summary>
        /// Creates the case history entry on case overdue.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void CreateCaseHistoryEntryOnCaseOverdue(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Creates the case history entry on case escalation.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_escalationLevel">The escalation level.</param>
        void CreateCaseHistoryEntryOnCaseEscalated(CalsaVel.Domain.Case _case, int _escalationLevel);

        /// <summary>
        /// Records in the case history that a poll was sent for the case, with the given reason
        /// text.
        /// </summary>
        void CreateCaseHistoryEntryOnCasePollSent(CalsaVel.Domain.Case _case, string _reason);

        /// <summary>
        /// Records in the case history that a transaction queue element was processed successfully.
        /// </summary>
        void CreateCaseHistoryEntryForSuccessfulTransactionQueueElement(TransactionQueueElement _element);

        /// <summary>
        /// Records in the case history that an eight D report was created for the case.
        /// </summary>
        void CreateCaseHistoryEntryOnEightDReportCreated(Case _case);
        /// <summary>
        /// Records in the problem history that an eight D report was created for the problem.
        /// </summary>
        void CreateProblemHistoryEntryOnEightDReportCreated(Problem _problem);

        /// <summary>
        /// Records in the case history that the given SAP service notification was created for the
        /// case.
        /// </summary>
        void CreateCaseHistoryEntryOnSapServiceNotificationCreated(SapServiceNotification _notification, CalsaVel.Domain.Case _case);
        /// <summary>
        /// Records in the case history that the date of the given task of the case changed.
        /// </summary>
        void CreateCaseHistoryEntryOnTaskDateChanged(Task _task, Case _case);
        /// <summary>
        /// Records in the case history that the technician of the given task changed.
        /// </summary>
        void CreateCaseHistoryEntryOnTaskTechnicianChanged(Task _task, Case _case);
        /// <summary>
        /// Records in the case history that the status of the given task changed.
        /// </summary>
        void CreateCaseHistoryEntryOnTaskStatusChanged(Task _task, Case _case);
    }
}
