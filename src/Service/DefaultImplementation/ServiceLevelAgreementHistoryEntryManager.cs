/*
 * Records history entries for service level agreements (SLAs) and their positions, and reads them
 * back. Each public CreateHistoryEntryOn method builds an entry through one of three protected
 * helpers. The helpers stamp the acting user, a substitute user where it applies, the SLA and a
 * UTC creation time. The method then sets a Field key and change texts and passes the entry to
 * SaveServiceLevelAgreementHistoryEntry, which hands it to the DAO. Both properties must be
 * assigned before any method runs, since every path reads them without a null check.
 */
using System;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Manager for Class ServiceLevelAgreementHistoryEntryManager.
	/// </summary>
	public class ServiceLevelAgreementHistoryEntryManager : IServiceLevelAgreementHistoryEntryManager
	{
		#region Properties

		/// <summary>
		/// Supplies the current and original user stamped on each entry; read only in
		/// CreateSlaHistoryEntryFromSla.
		/// </summary>
		public IUserContextManager UserContextManager
		{
			get;
			set; 
		}

		/// <summary>
		/// Persistence target for every Save call and the source of the history lookup by SLA id.
		/// </summary>
		public IServiceLevelAgreementHistoryEntryDAO ServiceLevelAgreementHistoryEntryDAO
		{
			get;
			set;
		}

		#endregion

		# region IServiceLevelAgreementHistoryEntryManager Members

		/// <summary>
		/// Every CreateHistoryEntryOn method funnels its entry through here, so this is the single
		/// point where entries reach the DAO.
		/// </summary>
		public void SaveServiceLevelAgreementHistoryEntry(ServiceLevelAgreementHistoryEntry _slaHistoryEntry)
		{
			ServiceLevelAgreementHistoryEntryDAO.Save(_slaHistoryEntry);
		}

		/// <summary>
		/// Returns whatever table the DAO builds for the given SLA id; no filtering or shaping
		/// happens here.
		/// </summary>
		public DataTable GetSlaHistoryEntriesBySlaId(long _slaId)
		{
			return ServiceLevelAgreementHistoryEntryDAO.LoadSlaHistoryEntriesBySlaId(_slaId);
		}

		#endregion
		
		#region helper methods

		/// <summary>
		/// Common base for all entries: links the SLA, stamps DateCreated in UTC, and records who
		/// acted. Field and ChangeText are left for the callers to set.
		/// </summary>
		protected ServiceLevelAgreementHistoryEntry CreateSlaHistoryEntryFromSla(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = new ServiceLevelAgreementHistoryEntry();

			User originalUser = null;
			User user = null;

			//Context speichern
			try
			{
				// OriginalUser is read before CurrentUser. If CurrentUser throws, originalUser
				// stays set but user stays null, so the entry gets neither a User nor a
				// SubstituteUser.
				originalUser = UserContextManager.OriginalUser;
				user = UserContextManager.CurrentUser;
			}
			catch (UserNotFoundException) { }

			if (user != null)
			{
				//Benutzer setzen
				slaHistoryEntry.User = user;
			}
			// A substitute is recorded only when both users are known and their Ids differ. For
			// example, original Id 5 with current Id 9 stores user 9 as User and user 5 as
			// SubstituteUser.
			if (originalUser != null && user != null && originalUser.Id != user.Id)
			{
				//Substitut setzen
				slaHistoryEntry.SubstituteUser = originalUser;
			}

			slaHistoryEntry.ServiceLevelAgreement = _sla;
			slaHistoryEntry.DateCreated = DateTime.UtcNow;

			return slaHistoryEntry;
		}

		/// <summary>
		/// Stores the assigned user's Id as text, for example Id 42 becomes "42", and keeps
		/// lastName as the fallback text.
		/// </summary>
		protected ServiceLevelAgreementHistoryEntry CreateSlaHistoryEntryFromSlaUser(ServiceLevelAgreementUser _slaUser)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_slaUser.ServiceLevelAgreement);
			slaHistoryEntry.ChangeText = Convert.ToString(_slaUser.User.Id);
			slaHistoryEntry.ChangeTextFallback = _slaUser.User.lastName;

			return slaHistoryEntry;

		}

		/// <summary>
		/// Links the position on top of the SLA-level fields, so position events are tied to both
		/// the SLA and the position.
		/// </summary>
		protected ServiceLevelAgreementHistoryEntry CreateSlaHistoryEntryFromSlaPosition(ServiceLevelAgreementPosition _slaPos)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_slaPos.ServiceLevelAgreement);
			slaHistoryEntry.ServiceLevelAgreementPosition = _slaPos;

			return slaHistoryEntry;
		}
		#endregion

		#region IServiceLevelAgreementHistoryEntryManager Members

		/// <summary>
		/// The fallback carries ExternalSlaId alongside the Name held in ChangeText.
		/// </summary>
		public void CreateHistoryEntryOnSlaCreated(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.Created";
			slaHistoryEntry.ChangeText = _sla.Name;
			slaHistoryEntry.ChangeTextFallback = _sla.ExternalSlaId;
			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnStatusChanged(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.StatusChanged";
			// ChangeText holds SlaStatus converted to text by ToString.
			slaHistoryEntry.ChangeText = _sla.SlaStatus.ToString();
			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnCompanyChanged(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.CompanyChanged";
			// Prefixing an empty string turns the numeric Id into text. Company Id 42 gives
			// ChangeText "42" and a fallback of CompanyName followed by "(42)".
			slaHistoryEntry.ChangeText = "" + _sla.Company.Id;
			slaHistoryEntry.ChangeTextFallback = _sla.Company.CompanyName + "(" + _sla.Company.Id + ")";
			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnAttachmentAdded(ServiceLevelAgreement _sla, Attachment _attachment)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);
			slaHistoryEntry.Field = "SLA.AttachmentAdded";
			slaHistoryEntry.ChangeText = _attachment.filename;
			slaHistoryEntry.ChangeTextFallback = _attachment.filename;
			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnAttachmentRemoved(ServiceLevelAgreement _sla, Attachment _attachment)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.AttachmentRemoved";
			slaHistoryEntry.ChangeText = _attachment.filename;
			slaHistoryEntry.ChangeTextFallback = _attachment.filename;
			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnStartDateChanged(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.StartDateChanged";
			// DateTime.MinValue is treated as "no date", so ChangeText is left unset for a cleared
			// date. ToShortDateString formats with the current culture.
			if (_sla.StartDate != DateTime.MinValue)
				slaHistoryEntry.ChangeText = _sla.StartDate.ToShortDateString();

			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnEndDateChanged(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.EndDateChanged";
			// Same rule as the start date: MinValue leaves ChangeText unset.
			if (_sla.EndDate != DateTime.MinValue)
				slaHistoryEntry.ChangeText = _sla.EndDate.ToShortDateString();

			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnExternalIdChanged(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.ExternalIdChanged";
			slaHistoryEntry.ChangeText = _sla.ExternalSlaId;

			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnNameChanged(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.NameChanged";
			slaHistoryEntry.ChangeText = _sla.Name;

			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnResponsibleAssigned(ServiceLevelAgreementUser _slaUser)
		{
			// The helper already fills ChangeText and its fallback from the user, so only the
			// Field key is set here.
			var slaHistoryEntry = CreateSlaHistoryEntryFromSlaUser(_slaUser);

			slaHistoryEntry.Field = "SLA.ResponsibleAssigned";

			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnResponsibleUnassigned(ServiceLevelAgreementUser _slaUser)
		{
			// Uses the same user-based texts as the assigned event; only the Field key differs.
			var slaHistoryEntry = CreateSlaHistoryEntryFromSlaUser(_slaUser);

			slaHistoryEntry.Field = "SLA.ResponsibleUnassigned";

			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnReminderStatusChanged(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.ReminderStatusChanged";
			// ChangeText holds ReminderStatus converted to text by ToString.
			slaHistoryEntry.ChangeText = _sla.ReminderStatus.ToString();

			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		public void CreateHistoryEntryOnReminderDaysChanged(ServiceLevelAgreement _sla)
		{
			var slaHistoryEntry = CreateSlaHistoryEntryFromSla(_sla);

			slaHistoryEntry.Field = "SLA.ReminderDaysChanged";
			// ChangeText holds ReminderNumberOfDays converted to text by ToString.
			slaHistoryEntry.ChangeText = _sla.ReminderNumberOfDays.ToString();

			SaveServiceLevelAgreementHistoryEntry(slaHistoryEntry);
		}

		#endregion

		#region IServiceLevelAgreementPositionHistoryEntry Members

		public void CreateHistoryEntryOnSlaPositionCreated(ServiceLevelAgreementPosition _slaPos)
		{
			var slaPosHistoryEntry = CreateSlaHistoryEntryFromSlaPosition(_slaPos);

			slaPosHistoryEntry.Field = "SLAPOSITION.Created";
			slaPosHistoryEntry.ChangeText = _slaPos.PositionName;
			// BoPositionId serves as the fallback next to PositionName.
			slaPosHistoryEntry.ChangeTextFallback = _slaPos.BoPositionId;

			SaveServiceLevelAgreementHistoryEntry(slaPosHistoryEntry);
		}

		public void CreateHistoryEntryOnSlaPositionDeleted(ServiceLevelAgreementPosition _slaPos)
		{
			var slaPosHistoryEntry = CreateSlaHistoryEntryFromSlaPosition(_slaPos);

			slaPosHistoryEntry.Field = "SLAPOSITION.Deleted";
			// ChangeText is set explicitly to an empty string here, rather than left unset.
			slaPosHistoryEntry.ChangeText = String.Empty;

			SaveServiceLevelAgreementHistoryEntry(slaPosHistoryEntry);
		}

		public void CreateHistoryEntryOnSlaPositionNameChanged(ServiceLevelAgreementPosition _slaPos)
		{
			var slaPosHistoryEntry = CreateSlaHistoryEntryFromSlaPosition(_slaPos);

			slaPosHistoryEntry.Field = "SLAPOSITION.NameChanged";
			slaPosHistoryEntry.ChangeText = _slaPos.PositionName;


			SaveServiceLevelAgreementHistoryEntry(slaPosHistoryEntry);
		}

		public void CreateHistoryEntryOnSlaPositionPriorityChanged(ServiceLevelAgreementPosition _slaPos)
		{
			// A null priority is recorded with ChangeText left unset, rather than failing on
			// priority.Id.
			var priority = _slaPos.Priority;
			var slaPosHistoryEntry = CreateSlaHistoryEntryFromSlaPosition(_slaPos);

			slaPosHistoryEntry.Field = "SLAPOSITION.PriorityChanged";
			if (priority != null)
				slaPosHistoryEntry.ChangeText = priority.Id.ToString();

			SaveServiceLevelAgreementHistoryEntry(slaPosHistoryEntry);
		}

		public void CreateHistoryEntryOnSlaPositionPriorityGroupChanged(ServiceLevelAgreementPosition _slaPos)
		{
			// A null priority group is recorded with ChangeText left unset, rather than failing on
			// the Id.
			var priorityGroup = _slaPos.PriorityGroup;
			var slaPosHistoryEntry = CreateSlaHistoryEntryFromSlaPosition(_slaPos);

			slaPosHistoryEntry.Field = "SLAPOSITION.PriorityGroupChanged";
			if (priorityGroup != null)
				slaPosHistoryEntry.ChangeText = priorityGroup.Id.ToString();

			SaveServiceLevelAgreementHistoryEntry(slaPosHistoryEntry);
		}

		public void CreateHistoryEntryOnSlaPositionBoIdChanged(ServiceLevelAgreementPosition _slaPos)
		{
			var slaPosHistoryEntry = CreateSlaHistoryEntryFromSlaPosition(_slaPos);

			slaPosHistoryEntry.Field = "SLAPOSITION.BoIdChanged";
			slaPosHistoryEntry.ChangeText = _slaPos.BoPositionId;

			SaveServiceLevelAgreementHistoryEntry(slaPosHistoryEntry);
		}

		public void CreateHistoryEntryOnSlaPositionCiAdded(ServiceLevelAgreementPosition _slaPos, ConfigurationItem _configurationItem)
		{
			var slaPosHistoryEntry = CreateSlaHistoryEntryFromSlaPosition(_slaPos);

			slaPosHistoryEntry.Field = "SLAPOSITION.CiAdded";

			// With a null configuration item the entry is still saved, linked to the position but
			// with no change text. Otherwise the text is the id in parentheses then the name, e.g.
			// "(7) Server".
			if (_configurationItem != null)
			{
				slaPosHistoryEntry.ChangeText = "(" + _configurationItem.boConfigurationItemId + ") " + _configurationItem.name;
				slaPosHistoryEntry.ChangeTextFallback = "(" + _configurationItem.boConfigurationItemId + ") " + _configurationItem.name;
			}

			SaveServiceLevelAgreementHistoryEntry(slaPosHistoryEntry);
		}

		public void CreateHistoryEntryOnSlaPositionCiRemoved(ServiceLevelAgreementPosition _slaPos, ConfigurationItem _configurationItem)
		{
			// This entry is built from the SLA, not the position. The position is linked only
			// inside the null check below, so a null configuration item yields an entry without a
			// position.
			var slaPosHistoryEntry = CreateSlaHistoryEntryFromSla(_slaPos.ServiceLevelAgreement);
			slaPosHistoryEntry.Field = "SLAPOSITION.CiRemoved";

			if (_configurationItem != null)
			{
				slaPosHistoryEntry.ServiceLevelAgreementPosition = _slaPos;
				slaPosHistoryEntry.ChangeText = _slaPos.PositionName;
				// Assigning ChangeText again replaces the PositionName written just above, so the
				// stored text is the configuration item label in the same format as the added
				// event.
				slaPosHistoryEntry.ChangeText = "(" + _configurationItem.boConfigurationItemId + ") " + _configurationItem.name;
				slaPosHistoryEntry.ChangeTextFallback = "(" + _configurationItem.boConfigurationItemId + ") " +_configurationItem.name;
			}

			SaveServiceLevelAgreementHistoryEntry(slaPosHistoryEntry);
		}
		#endregion
	}
}
