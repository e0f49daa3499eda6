/*
 * Declares queries that gather mail addresses to notify about a case or user, in two styles. Older
 * methods return an IList per audience, while newer ones return a DataTable driven by an email
 * template and a right mapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for loading mail addresses to notify
	/// </summary>
	public interface IMailAddressDAO {
		/// <summary>
		/// Marked Obsolete without the error flag, so callers still compile but get a warning. The
		/// replacement is LoadMailAddressesOfSupportTeamRelatedUsers.
		/// </summary>
		[Obsolete("Obsolete for all Incident.*.Internal email templates. Use LoadMailAddressesOfSupportTeamRelatedUsers instead.")]
		IList LoadMailAddressesOfSupportTeamUsersToNotify(Case _case);

		[Obsolete("Obsolete for all Incident.*.Internal email templates. Use LoadMailAddressesOfSupportTeamRelatedUsers instead.")]
		IList LoadMailAddressesOfSupportTeamSubstitutesToNotify(Case _case);

		IList LoadMailAddressesOfSupportTeamUsersToNotifyAboutEscalation(Case _case);

		IList LoadMailAddressesOfSupportTeamSubstitutesToNotifyAboutEscalation(Case _case);

		IList LoadMailAddressesOfUserSubstitutesToNotify(User _user);

		IList LoadMailAddressesOfUsersSolvedCase(Case _case);

		DataTable LoadMailAddressesOfSupportTeamRelatedUsers(Case _case, EmailTemplate _mailTemplate, Dictionary<string, string> _rightMapping, bool _substituteUsers);

		DataTable LoadMailAddressesOfUsersToNotify(User _user, Case _case, EmailTemplate _mailTemplate, Dictionary<string, string> _rightMapping, bool _substituteUsers);
	}
}
