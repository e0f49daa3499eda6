using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Data
{
	/// <summary>
	/// Provides database-methods for EightDReport objects.
	/// </summary>
    public interface IEightDReportDAO
    {
        /// <summary>
        /// Loads a EightDReport from the database.
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        EightDReport LoadById(long _id);

        /// <summary>
        /// Loads a report by the problem.
        /// </summary>
        /// <param name="_problem"></param>
        /// <returns></returns>
        EightDReport LoadByProblem(Problem _problem);

        /// <summary>
        /// Loads a report usiong a case
        /// </summary>
        /// <param name="_case"></param>
        /// <returns></returns>
        EightDReport LoadByCase(Case _case);

        /// <summary>
        /// Saving a Basic EightDReport.
        /// </summary>
        /// <param name="_eightDReport"></param>
        void Save(EightDReport _eightDReport);

        /// <summary>
        /// gets the eight d report status of a given case from the database
        /// </summary>
        /// <param name="_case"></param>
        /// <returns></returns>
        int GetStatusByCase(Case _case);

        /// <summary>
        /// checks if an eight d report for a given case is available
        /// </summary>
        /// <param name="_caseId"></param>
        /// <returns></returns>
        bool CheckIsEightDReportForCaseAvailable(long _caseId);
    }
}
