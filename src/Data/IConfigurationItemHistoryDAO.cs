using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Provides a Mean to handle the ConfigurationItemHistory of an Configuration Item
	/// </summary>
	public interface IConfigurationItemHistoryDAO
	{
        /// <summary>
        /// Loads a Collection of ConfigurationItemHistoryEntries which were written 
        /// For a Configuration Item
        /// </summary>
        /// <param name="_ciID"></param>
        /// <returns></returns>
        DataTable LoadConfigurationItemHistoryEntriesForCI(long _ciID);
        /// <summary>
        /// Stores a given ConfigurationItemHistoryentry
        /// </summary>
        /// <param name="_configurationItemHistoryEntry"></param>
        void Save(ConfigurationItemHistoryEntry _configurationItemHistoryEntry);
	}
}
