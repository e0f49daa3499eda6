using CalsaVel.Support;
using IList = System.Collections.IList;

namespace CalsaVel.Service
{
    /// <summary>
    /// Loads and saves global settings and mandators.
    /// </summary>
    public interface ISettingsManager
    {
        /// <summary>
        /// Loads the global settings from the database.
        /// </summary>
        GlobalSettings LoadGlobalSettings();

        /// <summary>
        /// Saves the given settings into the database.
        /// </summary>
        void SaveGlobalSettings(GlobalSettings _globalSettings);



        /// <summary>
        /// Loads all mandators.
        /// </summary>
        IList LoadAllMandators();

        /// <summary>
        /// Loads the mandator with the given ID.
        /// </summary>
        Domain.Mandator LoadMandatorById(string _id);

        /// <summary>
        /// Saves the given mandator.
        /// </summary>
        void SaveMandator(Domain.Mandator _mandator);
    }
}
