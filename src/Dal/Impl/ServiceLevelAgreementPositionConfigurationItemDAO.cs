/*
 * Manages the rows of tbServiceLevelAgreementPositionConfigurationItem that tie an agreement
 * position to a configuration item. A link is loaded by its own id or by its position and item, a
 * position's links imported before a date are listed, and a link is saved or deleted through the
 * base class.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class ServiceLevelAgreementPositionConfigurationItemDAO : AbstractDAO, IServiceLevelAgreementPositionConfigurationItemDAO
    {
        public ServiceLevelAgreementPositionConfigurationItem LoadById(long _slaCiId)
        {
            return LoadById<ServiceLevelAgreementPositionConfigurationItem>(_slaCiId);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the item is not linked to the position.
        /// </summary>
        public ServiceLevelAgreementPositionConfigurationItem Load(long _slaPositionId, long _configurationItemId)
        {
            // Selects by the position and item pair, not by the link's own id as LoadById does.
            return LoadSingle<ServiceLevelAgreementPositionConfigurationItem>("SELECT * FROM tbServiceLevelAgreementPositionConfigurationItem WHERE tbServiceLevelAgreementPosition_ID = @p0 AND tbConfigurationItem_ID = @p1",
                _slaPositionId, _configurationItemId);
        }

        /// <summary>
        /// The links of the position imported before the date.
        /// </summary>
        public IList Load(long _slaPositionId, DateTime _importDate)
        {
            // The comparison is strict: a link imported exactly at _importDate is not returned,
            // and one whose dateLastImported is null never matches.
            return LoadCollection<ServiceLevelAgreementPositionConfigurationItem>("SELECT * FROM tbServiceLevelAgreementPositionConfigurationItem WHERE tbServiceLevelAgreementPosition_ID = @p0 AND dateLastImported < @p1",
                _slaPositionId, _importDate);
        }

        public void SaveServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPositionConfigurationItem _slaCi)
        {
            SaveObject(_slaCi);
        }

        public void DeleteServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPositionConfigurationItem _slaCi)
        {
            DeleteObject(_slaCi);
        }
    }
}
