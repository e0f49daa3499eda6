/*
 * Maintains links between service level agreement positions and configuration items, writing a
 * history entry to both the SLA history and the configuration item history whenever a link is
 * saved or deleted. The import method reconciles a position's links with a given list of
 * configuration items. It reuses the existing links and builds new ones for the rest, stamps all
 * of them with one shared import date and saves them. It then deletes the links of that position
 * that the DAO reports as last imported before that date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;
using Spring.Dao;
using CalsaVel.Support;
using Spring.Transaction.Interceptor;
using System.Data.SqlTypes;

using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
    public class ServiceLevelAgreementPositionConfigurationItemManager : IServiceLevelAgreementPositionConfigurationItemManager
    {
        public IServiceLevelAgreementPositionConfigurationItemDAO ServiceLevelAgreementPositionConfigurationItemDao { get; set; }

        public IServiceLevelAgreementHistoryEntryManager ServiceLevelAgreementHistoryEntryManager { get; set; }

        public IConfigurationItemHistoryManager ConfigurationItemHistoryManager { get; set; }


        private readonly ILog log = LogManager.GetLogger(typeof (ServiceLevelAgreementPositionConfigurationItem));

        public ServiceLevelAgreementPositionConfigurationItem GetServiceLevelAgreementPositionConfigurationItemById(long _slaCiId)
        {
            return ServiceLevelAgreementPositionConfigurationItemDao.LoadById(_slaCiId);
        }

        public ServiceLevelAgreementPositionConfigurationItem
            GetServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPosition _slaPosition,
                                                              ConfigurationItem _ci)
        {
            // A missing link surfaces as EmptyResultDataAccessException, which the import treats
            // as "not yet linked".
            return ServiceLevelAgreementPositionConfigurationItemDao.Load(_slaPosition.Id, _ci.Id);
        }

        [Transaction]
        public void SaveServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPositionConfigurationItem _slaCi)
        {
            // The link is saved first, then history entries are written for the SLA position and
            // for the configuration item.
            ServiceLevelAgreementPositionConfigurationItemDao.SaveServiceLevelAgreementPositionConfigurationItem(_slaCi);
            ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionCiAdded(_slaCi.ServiceLevelAgreementPosition, _slaCi.ConfigurationItem);
            ConfigurationItemHistoryManager.CreateHistoryEntryOnSlaPositionCiAdded(_slaCi);
        }

        [Transaction]
        public void DeleteServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPositionConfigurationItem _slaCi)
        {
            // Deletion writes the same pair of history entries as saving, using the
            // removed-variant methods.
            ServiceLevelAgreementPositionConfigurationItemDao.DeleteServiceLevelAgreementPositionConfigurationItem(_slaCi);
            ServiceLevelAgreementHistoryEntryManager.CreateHistoryEntryOnSlaPositionCiRemoved(_slaCi.ServiceLevelAgreementPosition, _slaCi.ConfigurationItem);
            ConfigurationItemHistoryManager.CreateCiHistoryEntryOnSlaPositionCiRemoved(_slaCi);
        }

        [Transaction]
        public void ImportServiceLevelAgreementPositionConfigurationItems(ServiceLevelAgreementPosition _slaPosition, List<ConfigurationItem> _configurationItems)
        {
            IList<ServiceLevelAgreementPositionConfigurationItem> slapositioncis = new List<ServiceLevelAgreementPositionConfigurationItem>();
            ServiceLevelAgreementPositionConfigurationItem sla;

            foreach (ConfigurationItem ci in _configurationItems)
            {
                // A fresh, unsaved link is created before the lookup, so when the lookup throws,
                // this new object is the one that gets used.
                sla = new ServiceLevelAgreementPositionConfigurationItem();

                //slaposition/ci might already exist
                try
                {
                    sla = GetServiceLevelAgreementPositionConfigurationItem(_slaPosition, ci);
                }
                catch (EmptyResultDataAccessException)
                {
                    log.DebugFormat("Could not find an ServiceLevelAgreementPositionConfigurationItem for position = '{0}' (ID = '{1}')" +
                                    " and CI = '{2}' (CI-ID = '{3}')."
                                    , _slaPosition.BoPositionId, _slaPosition.Id, ci.boConfigurationItemId, ci.Id);
                }

                // Only new links get the position and configuration item set. Existing links keep
                // their stored fields and are saved again later to refresh their import date.
                if (!sla.isPersistent())
                {
                    sla.ServiceLevelAgreementPosition = _slaPosition;
                    sla.ConfigurationItem = ci;
                }
                //save it
                slapositioncis.Add(sla);
            }

            //finally save list in one transaction
            SaveImportedServiceLevelAgreementPositionConfigurationItems(slapositioncis, _slaPosition);
        }

        [Transaction]
        private void SaveImportedServiceLevelAgreementPositionConfigurationItems(IList<ServiceLevelAgreementPositionConfigurationItem> _items,
                                                                                 ServiceLevelAgreementPosition _slaPosition)
        {
            // One timestamp is shared by every item in this import, so older links can be told
            // apart by their date.
            DateTime importDate = DateTimeUtils.SmallDateTimeUtcNow;

            //save each
            foreach (ServiceLevelAgreementPositionConfigurationItem item in _items)
            {
                item.DateLastImported = importDate;
                // Every link is re-saved, including existing ones, so each save also writes a pair
                // of history entries.
                SaveServiceLevelAgreementPositionConfigurationItem(item);
            }

            //find positions where the import date is older 
            IList items = GetServiceLevelAgreementPositionConfigurationItemsPriorToImportDate(
                _slaPosition.Id,
                importDate);

            //delete them.
            if ((items != null) && (items.Count > 0))
            {
                // Each stale link is deleted with its history entries. For example, a position
                // linked to A and B, imported with [B, C], keeps B, gains C and loses A, whose
                // import date stays older.
                foreach (ServiceLevelAgreementPositionConfigurationItem item in items)
                {
                    DeleteServiceLevelAgreementPositionConfigurationItem(item);
                }
            }
        }

        private IList GetServiceLevelAgreementPositionConfigurationItemsPriorToImportDate(long _slaPositionId, DateTime _importDate)
        {
            return ServiceLevelAgreementPositionConfigurationItemDao.Load(_slaPositionId, _importDate);
        }
    }
}
