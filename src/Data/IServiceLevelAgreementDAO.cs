using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;

namespace CalsaVel.Data {
	/// <summary>
	/// List of methods for Service Level Agreements DB.
	/// </summary>
	public interface IServiceLevelAgreementDAO {
		/// <summary>
		/// Loads the service level agreement by id.
		/// </summary>
		/// <param name="_slaId">The sla id.</param>
		/// <returns></returns>
		ServiceLevelAgreement LoadById(long _slaId);

		/// <summary>
		/// Loads the service level agreement positions by a service level agreement id.
		/// </summary>
		/// <param name="_externalSlaId">the service level agreement id on host system</param>
		/// <returns>A service level agreeement data transfer object.</returns>
		ServiceLevelAgreement LoadServiceLevelAgreementPositionsByExternalSlaId(string _externalSlaId);

		/// <summary>
		/// Saves a service level agreement data transfer object.
		/// </summary>
		/// <param name="_sla">Service level agreement data transfer object.</param>
		void SaveServiceLevelAgreement(ServiceLevelAgreement _sla);

		/// <summary>
		/// Saves a service level agreement user.
		/// </summary>
		/// <param name="_slaUser">Service level agreement user data transfer object.</param>
		void CreateServiceLevelAgreementUser(ServiceLevelAgreementUser _slaUser);

		/// <summary>
		/// Deletes a service level agreement user.
		/// </summary>
		/// <param name="_slaUserId">id of sla user to delete</param>
		void DeleteServiceLevelAgreementUser(long _slaUserId);

		/// <summary>
		/// Saves a service level agreement user data transfer object.
		/// </summary>
		/// <param name="_user">Service level agreement user data transfer object.</param>
		void SaveServiceLevelAgreementUser(ServiceLevelAgreementUser _user);

		/// <summary>
		/// Resets the expiration mail sent flag to false
		/// </summary>
		/// <param name="_slaId">Service level agreement id.</param>
		void ResetExpirationMailSentFlag(long _slaId);

		/// <summary>
		/// Loads the usersof expiring service level agreements.
		/// </summary>
		/// <param name="_useDefaultReminderDays">A bool flag that indicates whether or not or not to take the default reminder days setting into account.</param>
		/// <param name="_defaultReminderDays">default maximum days left until an service level agreement is considered to expire.</param>
		/// <returns>
		/// A vector that contains the users of expiring service level agreements.
		/// </returns>
		IList LoadUsersOfExpiringServiceLevelAgreements(bool _useDefaultReminderDays, int _defaultReminderDays);

		/// <summary>
		/// Loads the service level agreement user by user and service level agreement.
		/// </summary>
		/// <param name="_userId">The user id.</param>
		/// <param name="_slaId">The service level agreement id.</param>
		/// <returns></returns>
		ServiceLevelAgreementUser LoadServiceLevelAgreementUserByUserAndSla(long _userId, long _slaId);

		/// <summary>
		/// Loads the service level agreement users prior to import date.
		/// </summary>
		/// <param name="_slaId">The service level agreement id</param>
		/// <param name="_importDate">The import date.</param>
		/// <returns></returns>
		IList LoadServiceLevelAgreementUsersPriorToImportDate(long _slaId, DateTime _importDate);

		/// <summary>
		/// Creates a service level agreement position.
		/// </summary>
		/// <param name="_slaPos">The service level agreement position.</param>
		void SaveServiceLevelAgreementPosition(ServiceLevelAgreementPosition _slaPos);

		/// <summary>
		/// Loads the service level agreement position by id.
		/// </summary>
		/// <param name="_id">The service level agreement position id.</param>
		/// <returns>The service level agreement position</returns>
		ServiceLevelAgreementPosition LoadServiceLevelAgreementPosition(long _id);

		/// <summary>
		/// Loads the service level agreement position by bo id and service level agreement id.
		/// </summary>
		/// <param name="_boId">The business object id.</param>
		/// <param name="_slaId">The service level agreement id.</param>
		/// <returns>The service level agreement position or null</returns>
		ServiceLevelAgreementPosition LoadServiceLevelAgreementPositionByBoId(string _boId, long _slaId);

		/// <summary>
		/// Loads the service level agreement position by supplied ids
		/// </summary>
		/// <param name="_ids">The ids.</param>
		/// <returns>All found SLA positions</returns>
		IList LoadServiceLevelAgreementPositionsByIds(List<long> _ids);

		/// <summary>
		/// Loads the service level agreement positions.
		/// </summary>
		/// <param name="_companyId">The company id.</param>
		/// <param name="_configurationItemIds">The configuration item ids</param>
		/// <returns>The service level agreement positions</returns>
		IList LoadServiceLevelAgreementPositions(long _companyId, List<long> _configurationItemIds);

		/// <summary>
		/// gets a service level agreement position by ci bo id and company id
		/// </summary>
		/// <param name="_ciId">ci id</param>
		/// <param name="_company">company</param>
		/// <returns>The service level agreement position</returns>
		IList GetServiceLevelAgreementPositionsByCiAndCompany(long _ciId, Company _company);

		/// <summary>
		/// Loads the service level agreement positions prior to import date.
		/// </summary>
		/// <param name="_slaId">The service level agreement id.</param>
		/// <param name="_importDate">The import date.</param>
		/// <returns></returns>
		IList LoadServiceLevelAgreementPositionsPriorToImportDate(long _slaId, DateTime _importDate);
	}
}
