using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    ///<summary>
    /// Interface for Problem Manager.
    ///</summary>
    public interface IProblemManager : ICaseManager
    {
        /// <summary>
        /// Problem operations, built on top of the general case manager.
        /// </summary>
        Problem GetProblemById(long _id);

        /// <summary>
        /// Counts the problems linked to the case that are not closed yet.
        /// </summary>
        int GetNumberOfUnclosedProblemsByCase(Case _case);
        int GetNumberOfAssignedProblems(User _user);

        /// <summary>
        /// Tells whether any case related to the problem is currently open for editing elsewhere.
        /// </summary>
        bool CheckIfRelatedCasesBeeingEdited(Problem _problem);

        /// <summary>
        /// Looks up a problem by its business id.
        /// </summary>
        Problem GetProblemByBoId(string _boSupportCaseId);

        /// <summary>
        /// Tells whether the problem has configuration items relevant for an 8D report.
        /// </summary>
        bool DoesProblemContainEightDReportRelevantConfigurationItems(Problem _problem);

        void SaveProblem(Problem _problem);
        /// <summary>
        /// Returns a table of all Problems related to a support category.
        ///</summary>
        /// <param name="_supportCategory">
        ///	 Support category for which problems should be returned.
        ///</param>
        /// <param name="_includePrivateProblems">
        ///	 If set true the result also includes privately logged problems
        /// </param>  
        ///  <param name="_startDate">
        ///	 Creation date from.
        ///</param>
        ///  <param name="_endDate">
        ///	 Creation date to.
        ///</param>
        /// <param name="_sortColumn">
        ///	 Column sorted by
        ///</param>  
        /// <param name="_sortDirection">
        ///   Sorting direction
        ///</param>  
        DataTable GetRawDataExportProblems(SupportCategory _supportCategory, IList currentAndSubCategoryIdList, bool _includePrivateProblems,
                                                DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortDirection, bool _prepareForGUI, Mandator _mandator);

        /// <summary>
        /// Takes the ids of logged-in users and returns the problems assigned to users outside that
        /// list.
        /// </summary>
        IList GetAssignedProblemsOfLoggedOutUsers(List<long> _loggedInUserIds);
        
        /// <summary>
        /// Search for problems in the problem pool.
        /// </summary>
        /// <param name="_filters">Instance of <see cref="SupportCaseSearchParams"/></param>
        /// <returns>An isntance of <see cref="DataTable"/> carrying the results</returns>
        DataTable SearchProblemsForProblemPool(SupportCaseSearchParams _filters);
        
        /// <summary>
        /// Search for problems that were edited by a user.
        /// </summary>
        /// <param name="_filters">Instance of <see cref="SupportCaseSearchParams"/></param>
        /// <returns>An instance of <see cref="DataTable"/> carrying the results</returns>
        DataTable SearchProblemsEditedByUser(SupportCaseSearchParams _filters);
        
        /// <summary>
        /// Search for problems that are assigned to a user.
        /// </summary>
        /// <param name="_filters">Instance of <see cref="SupportCaseSearchParams"/></param>
        /// <returns>An instance of <see cref="DataTable"/> carrying the results</returns>
        DataTable SearchProblemsAssignedToUser(SupportCaseSearchParams _filters);
        
        /// <summary>
        /// Search for problems that are owned by a user.
        /// </summary>
        /// <param name="_filters">Instance of <see cref="SupportCaseSearchParams"/></param>
        /// <returns>An instance of <see cref="DataTable"/> carrying the results</returns>
        DataTable SearchProblemsOwnedByUser(SupportCaseSearchParams _filters);    
    }
}
