/*
 * Declares how history entries are recorded for service level agreements, their responsible users
 * and their positions. There is one create method per kind of change. It also has a method that
 * saves an already built entry and a query that returns the entries of one agreement as a
 * DataTable.
 */
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IServiceLevelAgreementHistoryEntryManager
    {
        void CreateHistoryEntryOnSlaCreated(ServiceLevelAgreement _sla);
        /// <summary>
        /// Takes a finished entry object, while the CreateHistoryEntryOn methods take only the
        /// agreement, user link or position that changed.
        /// </summary>
        void SaveServiceLevelAgreementHistoryEntry(ServiceLevelAgreementHistoryEntry _slaHistoryEntry);
        void CreateHistoryEntryOnStatusChanged(ServiceLevelAgreement _sla);
        void CreateHistoryEntryOnCompanyChanged(ServiceLevelAgreement _sla);
        /// <summary>
        /// The attachment is passed separately from the agreement, both when it is added and when
        /// it is removed.
        /// </summary>
        void CreateHistoryEntryOnAttachmentAdded(ServiceLevelAgreement _sla, Attachment _attachment);
        void CreateHistoryEntryOnAttachmentRemoved(ServiceLevelAgreement _sla, Attachment _attachment);

        void CreateHistoryEntryOnStartDateChanged(ServiceLevelAgreement _sla);
        void CreateHistoryEntryOnEndDateChanged(ServiceLevelAgreement _sla);
        void CreateHistoryEntryOnExternalIdChanged(ServiceLevelAgreement _sla);
        void CreateHistoryEntryOnNameChanged(ServiceLevelAgreement _sla);
        /// <summary>
        /// Assignment and unassignment take the agreement-user link object rather than the
        /// agreement itself.
        /// </summary>
        void CreateHistoryEntryOnResponsibleAssigned(ServiceLevelAgreementUser _slaUser);
        void CreateHistoryEntryOnResponsibleUnassigned(ServiceLevelAgreementUser _slaUser);
        void CreateHistoryEntryOnReminderStatusChanged(ServiceLevelAgreement _sla);
        void CreateHistoryEntryOnReminderDaysChanged(ServiceLevelAgreement _sla);
        /// <summary>
        /// Looks up entries by the agreement's numeric ID rather than by the agreement object.
        /// </summary>
        DataTable GetSlaHistoryEntriesBySlaId(long _slaId);

        /// <summary>
        /// Position-level entries take a ServiceLevelAgreementPosition rather than its parent
        /// agreement.
        /// </summary>
        void CreateHistoryEntryOnSlaPositionCreated(ServiceLevelAgreementPosition _slaPos);
        void CreateHistoryEntryOnSlaPositionDeleted(ServiceLevelAgreementPosition _slaPos);
        void CreateHistoryEntryOnSlaPositionNameChanged(ServiceLevelAgreementPosition _slaPos);
        void CreateHistoryEntryOnSlaPositionPriorityChanged(ServiceLevelAgreementPosition _slaPos);
        void CreateHistoryEntryOnSlaPositionPriorityGroupChanged(ServiceLevelAgreementPosition _slaPos);
        void CreateHistoryEntryOnSlaPositionBoIdChanged(ServiceLevelAgreementPosition _slaPos);
        /// <summary>
        /// Adding and removing a configuration item passes the item together with the position it
        /// belongs to.
        /// </summary>
        void CreateHistoryEntryOnSlaPositionCiAdded(ServiceLevelAgreementPosition _slaPos, ConfigurationItem _configurationItem);
        void CreateHistoryEntryOnSlaPositionCiRemoved(ServiceLevelAgreementPosition _slaPos, ConfigurationItem _configurationItem);

    }
}
