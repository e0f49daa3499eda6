using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Data{
	/// <summary>
	/// list of methods for Poll object queries
	/// </summary>
	public interface IPollDAO {
		/// <summary>
		/// deletes poll from db
		/// </summary>
		/// <param name="_poll">poll to delete</param>
		void Delete(Poll _poll);

		/// <summary>
		/// Loads an active unlocalized Poll
		/// </summary>
		/// <returns>the activ poll or null if no poll is active</returns>
		Poll LoadActiveUnlocalizedPoll(Mandator _mandator);

		/// <summary>
		/// Load localized (master or child) poll of active poll
		/// There can only be one active poll at the same time.
		/// </summary>
		/// <param name="_mandator">current mandator</param>
		/// <param name="_locale">locale to load</param>
		/// <returns>the localized poll</returns>
		Poll LoadLocalizedChildPollOfActivePoll(Mandator _mandator, Locale _locale);

		/// <summary>
		/// Loads localized version of unlocalized poll
		/// </summary>
		/// <param name="_poll">unlocalized poll to get localization of</param>
		/// <param name="_locale">locale to load of poll</param>
		/// <returns>the localized poll for the loaded locale</returns>
		Poll LoadLocalizedChildPoll(Poll _poll, Locale _locale);

		/// <summary>
		/// Returns all child polls of a localized poll
		/// </summary>
		/// <param name="_poll">the unlocalized parent poll</param>
		/// <returns>localized versions of the polls</returns>
		IList LoadChildPolls(Poll _poll);

		/// <summary>
		/// Loads all unlocalized polls - can be used to display poll configuration data
		/// </summary>
		/// <param name="_mandator">current mandator</param>
		/// <param name="_sortColumn">column to sort for</param>
		/// <param name="_sortOrder">sort order</param>
		/// <returns></returns>
		IList LoadAllUnlocalizedPolls(Mandator _mandator, string _sortColumn, string _sortOrder);

		
		/// <summary>
		/// Polls are kept as one unlocalized master and localized child polls; this loads either
		/// kind by its database id.
		/// </summary>
		Poll LoadPollById(long _tbPollID);

		/// <summary>
		/// Stores a new or changed poll, master or child.
		/// </summary>
		void SavePoll(Poll _poll);

		/// <summary>
		/// Deactivates every poll of the mandator; call it before activating another, since only
		/// one poll may be active at a time.
		/// </summary>
		void SetAllPollsToInactive(Mandator _mandator);
	}
}
