using CalsaVel.Support;
namespace CalsaVel.Data
{
	/// <summary>
	/// Provides a data access way to handle the backoffice settings.
	/// </summary>
	public interface IGlobalSettingsDAO
	{
	    /// <summary>
	    /// Saves a given globalSettings entry to the database.
	    /// </summary>
	    /// <param name="_globalSettings"></param>
	    void Save(GlobalSettings _globalSettings);
        /// <summary>
        /// Loads a backoffice setting by a given _boGlobalSettingsId
        /// </summary>
        /// <param name="_boGlobalSettingsId"></param>
        /// <returns></returns>
        GlobalSettings LoadByBoId(string _boGlobalSettingsId);
	}
}
