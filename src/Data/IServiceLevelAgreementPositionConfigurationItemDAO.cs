using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Data {
	/// <summary>
	/// List of methods for query service level agreement position configuration items.
	/// </summary>
	public interface IServiceLevelAgreementPositionConfigurationItemDAO {
		/// <summary>
		/// Loads a link between an SLA position and a configuration item by its id.
		/// </summary>
		ServiceLevelAgreementPositionConfigurationItem LoadById(long _slaCiId);

		/// <summary>
		/// Finds the link by position and configuration item id.
		/// </summary>
		ServiceLevelAgreementPositionConfigurationItem Load(long _slaPositionId, long _configurationItemId);

		/// <summary>
		/// Returns the position's links, selected by import date, for cleanup after a reimport.
		/// </summary>
		IList Load(long _slaPositionId, DateTime _importDate);

		/// <summary>
		/// Saves a service level agreement position configuration item.
		/// </summary>
		/// <param name="_slaCi">service level agreement position configuration item.</param>
		void SaveServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPositionConfigurationItem _slaCi);

		/// <summary>
		/// Deletes a service level agreement position configuration item.
		/// </summary>
		/// <param name="_slaCi">The _sla ci.</param>
		void DeleteServiceLevelAgreementPositionConfigurationItem(ServiceLevelAgreementPositionConfigurationItem _slaCi);
	}
}
