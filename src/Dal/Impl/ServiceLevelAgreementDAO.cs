using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceUtils;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Agreements, their positions and their responsible users. The positions that give a case its
    /// priorities are the active positions of the company's agreements that are active as the
    /// search's OnlyActive filter has it: not deactivated, begun and not ended (an unset date,
    /// DateTime.MinValue, doesn't limit).
    /// </summary>
    public class ServiceLevelAgreementDAO : AbstractDAO, IServiceLevelAgreementDAO
    {
        private const string PositionsOfCompany = "SELECT p.* FROM tbServiceLevelAgreementPosition p JOIN tbServiceLevelAgreement s ON s.tbServiceLevelAgreement_ID = p.tbServiceLevelAgreement_ID"
            + " WHERE s.tbCompany_ID = @p0 AND p.status = @p1 AND s.status IS DISTINCT FROM @p2 AND (s.startDate IS NULL OR s.startDate <= LOCALTIMESTAMP)"
            + " AND (s.endDate IS NULL OR s.endDate < '0001-01-02' OR s.endDate >= CURRENT_DATE)";

        private const string LinkOfPosition = "SELECT 1 FROM tbServiceLevelAgreementPositionConfigurationItem pc WHERE pc.tbServiceLevelAgreementPosition_ID = p.tbServiceLevelAgreementPosition_ID";

        public ServiceLevelAgreement LoadById(long _slaId)
        {
            return LoadById<ServiceLevelAgreement>(_slaId);
        }

        /// <summary>
        /// The agreement with the external id; throws EmptyResultDataAccessException when there is none.
        /// </summary>
        public ServiceLevelAgreement LoadServiceLevelAgreementPositionsByExternalSlaId(string _externalSlaId)
        {
            return LoadSingle<ServiceLevelAgreement>("SELECT * FROM tbServiceLevelAgreement WHERE externalSlaId = @p0", _externalSlaId);
        }

        public void SaveServiceLevelAgreement(ServiceLevelAgreement _sla)
        {
            SaveObject(_sla);
        }

        public void CreateServiceLevelAgreementUser(ServiceLevelAgreementUser _slaUser)
        {
            SaveObject(_slaUser);
        }

        public void DeleteServiceLevelAgreementUser(long _slaUserId)
        {
            Execute("DELETE FROM tbServiceLevelAgreementUser WHERE tbServiceLevelAgreementUser_ID = @p0", _slaUserId);
        }

        public void SaveServiceLevelAgreementUser(ServiceLevelAgreementUser _user)
        {
            SaveObject(_user);
        }

        public void ResetExpirationMailSentFlag(long _slaId)
        {
            Execute("UPDATE tbServiceLevelAgreementUser SET expirationMailSent = false WHERE tbServiceLevelAgreement_ID = @p0", _slaId);
        }

        /// <summary>
        /// The responsible users of the agreements that end today or later, within their reminder
        /// days: an agreement with reminder status MANUAL counts its own number of days, one with
        /// SYSTEMSTANDARD the default days, and only when the default reminder is on; DEACTIVATED
        /// ones never.
        /// </summary>
        public IList LoadUsersOfExpiringServiceLevelAgreements(bool _useDefaultReminderDays, int _defaultReminderDays)
        {
            return LoadCollection<ServiceLevelAgreementUser>("SELECT u.* FROM tbServiceLevelAgreementUser u JOIN tbServiceLevelAgreement s ON s.tbServiceLevelAgreement_ID = u.tbServiceLevelAgreement_ID"
                + " WHERE s.endDate >= CURRENT_DATE AND ((s.reminderStatus = @p0 AND s.endDate < CURRENT_DATE + s.reminderNumberOfDays + 1)"
                + " OR (@p1 AND s.reminderStatus = @p2 AND s.endDate < CURRENT_DATE + @p3 + 1)) ORDER BY s.endDate, u.tbServiceLevelAgreementUser_ID",
                ServiceLevelAgreement.MANUAL, _useDefaultReminderDays, ServiceLevelAgreement.SYSTEMSTANDARD, _defaultReminderDays);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the user is not assigned to the agreement.
        /// </summary>
        public ServiceLevelAgreementUser LoadServiceLevelAgreementUserByUserAndSla(long _userId, long _slaId)
        {
            return LoadSingle<ServiceLevelAgreementUser>("SELECT * FROM tbServiceLevelAgreementUser WHERE tbUser_ID = @p0 AND tbServiceLevelAgreement_ID = @p1", _userId, _slaId);
        }

        public IList LoadServiceLevelAgreementUsersPriorToImportDate(long _slaId, DateTime _importDate)
        {
            return LoadCollection<ServiceLevelAgreementUser>("SELECT * FROM tbServiceLevelAgreementUser WHERE tbServiceLevelAgreement_ID = @p0 AND dateLastImported < @p1", _slaId, _importDate);
        }

        public void SaveServiceLevelAgreementPosition(ServiceLevelAgreementPosition _slaPos)
        {
            SaveObject(_slaPos);
        }

        public ServiceLevelAgreementPosition LoadServiceLevelAgreementPosition(long _id)
        {
            return LoadById<ServiceLevelAgreementPosition>(_id);
        }

        /// <summary>
        /// Null when the agreement has no position with the id; an active one comes before a
        /// deleted one.
        /// </summary>
        public ServiceLevelAgreementPosition LoadServiceLevelAgreementPositionByBoId(string _boId, long _slaId)
        {
            IList positions = LoadCollection<ServiceLevelAgreementPosition>("SELECT * FROM tbServiceLevelAgreementPosition WHERE boPositionId = @p0 AND tbServiceLevelAgreement_ID = @p1 ORDER BY status = @p2 DESC, tbServiceLevelAgreementPosition_ID LIMIT 1",
                _boId, _slaId, ServiceLevelAgreementPositionStatus.ACTIVE);
            return positions.Count == 0 ? null : (ServiceLevelAgreementPosition)positions[0];
        }

        public IList LoadServiceLevelAgreementPositionsByIds(List<long> _ids)
        {
            return LoadCollection<ServiceLevelAgreementPosition>("SELECT * FROM tbServiceLevelAgreementPosition WHERE tbServiceLevelAgreementPosition_ID = ANY(@p0) ORDER BY tbServiceLevelAgreementPosition_ID", _ids.ToArray());
        }

        /// <summary>
        /// Without configuration items (null) the company-wide positions, those linked to no item;
        /// else the positions linked to one of the items.
        /// </summary>
        public IList LoadServiceLevelAgreementPositions(long _companyId, List<long> _configurationItemIds)
        {
            if (_configurationItemIds == null)
            {
                return LoadCollection<ServiceLevelAgreementPosition>(PositionsOfCompany + " AND NOT EXISTS (" + LinkOfPosition + ") ORDER BY p.tbServiceLevelAgreementPosition_ID",
                    _companyId, ServiceLevelAgreementPositionStatus.ACTIVE, ServiceLevelAgreement.DEACTIVATED);
            }
            return LoadCollection<ServiceLevelAgreementPosition>(PositionsOfCompany + " AND EXISTS (" + LinkOfPosition + " AND pc.tbConfigurationItem_ID = ANY(@p3)) ORDER BY p.tbServiceLevelAgreementPosition_ID",
                _companyId, ServiceLevelAgreementPositionStatus.ACTIVE, ServiceLevelAgreement.DEACTIVATED, _configurationItemIds.ToArray());
        }

        public IList GetServiceLevelAgreementPositionsByCiAndCompany(long _ciId, Company _company)
        {
            return LoadCollection<ServiceLevelAgreementPosition>(PositionsOfCompany + " AND EXISTS (" + LinkOfPosition + " AND pc.tbConfigurationItem_ID = @p3) ORDER BY p.tbServiceLevelAgreementPosition_ID",
                _company, ServiceLevelAgreementPositionStatus.ACTIVE, ServiceLevelAgreement.DEACTIVATED, _ciId);
        }

        /// <summary>
        /// The active positions of the agreement imported before the date.
        /// </summary>
        public IList LoadServiceLevelAgreementPositionsPriorToImportDate(long _slaId, DateTime _importDate)
        {
            return LoadCollection<ServiceLevelAgreementPosition>("SELECT * FROM tbServiceLevelAgreementPosition WHERE tbServiceLevelAgreement_ID = @p0 AND status = @p1 AND dateLastImported < @p2",
                _slaId, ServiceLevelAgreementPositionStatus.ACTIVE, _importDate);
        }
    }
}
