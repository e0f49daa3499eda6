using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
namespace CalsaVel.Data
{
    /// <summary>
    /// Provides the needed methods to handle QualityReport-Measures in the database.
    /// </summary>
    public interface IEightDReportMeasureDAO
    {
        /// <summary>
        /// Saves a given measure to the Database.
        /// </summary>
        /// <param name="_measure"></param>
        void Save(EightDReportMeasure _measure);

        /// <summary>
        /// Loads a measure by a given Id.
        /// </summary>
        /// <param name="_id">The id of the measure to be loaded.</param>
        /// <returns>corresponding measure</returns>
        EightDReportMeasure LoadById(long _id);

	    /// <summary>
	    /// Deletes a given EightDReport measure from the database.
	    /// </summary>
	    /// <param name="_eightDReportMeasure"></param>
        void DeleteMeasure(EightDReportMeasure _eightDReportMeasure);
        
		#region Measure collections
		/// <summary>
		/// Loads all measures by a given discriminator and a given EightDReport.
		/// </summary>
		/// <param name="_discriminator"></param>
		/// <param name="_report"></param>
		/// <returns></returns>
		IList LoadAllMeasuresByDiscriminatorAndEightDReport ( string _discriminator, EightDReport _report );

		/// <summary>
		/// Loads all measures by a given discriminator and a given EightDReport into a DataTable
		/// </summary>
		/// <param name="_discriminator"></param>
		/// <param name="_report"></param>
		/// <param name="_sortColumn"></param>
		/// <param name="_sortDirection"></param>
		/// <returns></returns>
		DataTable LoadAllMeasuresByDiscriminatorAndEightDReportInDataTable ( string _discriminator, EightDReport _report, string _sortColumn, string _sortDirection );

		/// <summary>
		/// Loads all measures by a given EightDReport.
		/// </summary>
		/// <param name="_report"></param>
		/// <returns>a collection of EightDReportMeasure instances</returns>
		IList LoadAllMeasuresEightDReport ( EightDReport _report );

		/// <summary>
		/// Loads all measures by a given EightDReport into a DataTable
		/// </summary>
		/// <param name="_report"></param>
		/// <param name="_sortColumn"></param>
		/// <param name="_sortDirection"></param>
		/// <returns>DataTable</returns>
		DataTable LoadAllMeasuresByEightDReportInDataTable ( EightDReport _report, string _sortColumn, string _sortDirection );
		#endregion

		/// <summary>
		/// returns the corresponding EightDReBportMeasure for the given rfc.
		/// </summary>
		/// <param name="_requestForChange"></param>
		/// <returns></returns>
		EightDReportMeasure GetMeasureFromRequestForChange ( RequestForChange _requestForChange );
        
		/// <summary>
		/// Loads the QualityReport-Measures in which the Deadline was exceeded by a given amount of minutes.
		/// </summary>
		/// <returns></returns>
        IList LoadEightDReportMeasuresMeetingRequirementsForEscalation();

        /// <summary>
        /// Checks if a given EightDReportMeasure with the status open or complete is existing
        /// </summary>
        /// <param name="_currentEightDReport"></param>
        /// <returns></returns>
        bool CheckIfEightDReportMeasureExistingWithStatusOpenOrComplete(EightDReport _currentEightDReport);
	}
}
