using System.Collections;
using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
    /// This interface contains all methods for the ITILPriority entities
	/// </summary>
	public interface IITILPriorityDAO
	{
        /// <summary>
        /// Loads a collection of ITILPriorities which belong to a priority matrix table.
        /// </summary>
        /// <param name="_ITILPriorityType">Discriminator
        /// (incident priority or problem priority).</param>
        /// <param name="_mandator">The mandator to load tables for.</param>
        /// <param name="_sortColumn">The column the datatable is sorted on.</param>
        /// <param name="_sortOrder"> the way to sort (ASC,DESC)</param>
        /// <returns>list of ITIL priorities</returns>
        IList LoadITILPrioritiesByType(string _ITILPriorityType, Mandator _mandator, string _sortColumn, string _sortOrder);

	    /// <summary>
	    /// Loads a ITILPriority instance from DB
	    /// </summary>
	    /// <param name="_itilPriority_ID">the Id of the ITILPriority instance to be loaded from DB</param>
	    /// <returns>corresponding ITILPriority instance from DB</returns>
	    ITILPriority LoadITILPriorityById(long _itilPriority_ID);
        /// <summary>
        /// Saves or updates a priority to the db.
        /// </summary>
        /// <param name="_itilPriority">object to be saved</param>
        void SaveITILPriority(ITILPriority _itilPriority);
        /// <summary>
        /// deletes a ITILPriority.
        /// </summary>
        /// <param name="_itilPriority">ITILPriority which will be deleted.</param>
        void DeleteITILPriorityById(ITILPriority _itilPriority);
	}
}
