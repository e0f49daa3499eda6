using System;
using System.Collections;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for Problems
	/// </summary>
	public interface IProblemDAO {
		/// <summary>
		/// Load a Problem by it´s id
		/// </summary>
		/// <param name="_id">Id of Problem</param>
		/// <returns>The Problem</returns>
		Problem LoadById(long _id);

		/// <summary>
		/// Load a Problem by it´s bo-id
		/// </summary>
		/// <param name="_boSupportCaseId">bo-id of Problem</param>
		/// <returns>The Problem</returns>
		Problem LoadByBoId(string _boSupportCaseId);

		/// <summary>
		/// Save a Problem
		/// </summary>
		/// <param name="_problem">The Problem</param>
		void Save(Problem _problem);

		/// <summary>
		/// Load count of unclosed Problems
		/// </summary>
		/// <param name="_case">Source Case</param>
		/// <returns>Count</returns>
		int LoadNumberOfUnclosedProblemsByCase(Case _case);

		/// <summary>
		/// Load count of assigned Problems by User
		/// </summary>
		/// <param name="_user">The User</param>
		/// <param name="_mandator">The Mandator</param>
		/// <returns>The count</returns>
		int LoadNumberOfAssignedProblems(User _user, Mandator _mandator);

		/// <summary>
		/// Determines whether the specified problem does _problem contain configuration items that are relevant for 8d report.
		/// </summary>
		/// <param name="_problem">The _problem.</param>
		/// <returns>
		/// 	<c>true</c> if the specified _problem does contain configuration items; otherwise, <c>false</c>.
		/// </returns>
		bool DoesProblemContainEightDReportRelevantConfigurationItems(Problem _problem);

		/// <summary>
		/// Retrieves the data for the Raw Data Export of problems from the database
		/// </summary>
		/// <param name="_supportCategory">The root category that should be exported</param>
		/// <param name="_currentAndSubCategoryIdList">A list of category ids that identifies all sub categories of the specified root category</param>
		/// <param name="_includePrivateProblems">weather or not the query should include private problems</param>
		/// <param name="_startDate">the start date of the specified time period that should be exported</param>
		/// <param name="_endDate">the end date of the specified time period that should be exported</param>
		/// <param name="_sortColumn">the column that should be used to sort the table - not used at the moment</param>
		/// <param name="_sortDirection">the sort direction, allowed values are 'ASC' and 'DESC' - not used at the moment</param>
		/// <param name="_prepareForGUI">a boolean flag that is to be true if the data is to be displayed in the gui (with html entities e.g.)</param>
		/// <param name="_mandator">the current mandator</param>
		/// <returns>the problem data in a format ready for export</returns>
		DataTable GetRawDataExport(SupportCategory _supportCategory, IList _currentAndSubCategoryIdList, bool _includePrivateProblems, DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortDirection, bool _prepareForGUI, Mandator _mandator);

		/// <summary>
		/// Loads the assigned problems of logged out users.
		/// </summary>
		/// <param name="_loggedInUserIds">
		/// The user tb ids of users that are currently logged in
		/// </param>
		/// <returns>
		/// A collection of problems assigned to users that are not logged in
		/// </returns>
		IList LoadAssignedProblemsOfLoggedOutUsers(System.Collections.Generic.List<long> _loggedInUserIds);

		/// <summary>
		/// Searches problems with given filters
		/// </summary>
		/// <param name="_filters">the search filters</param>
		/// <param name="_selectTop">if bigger 0 enables select top x functionality</param>
		/// <returns>a result set containing problems</returns>
		DataTable SearchProblemsWithFilters(SupportCaseSearchParams _filters, int _selectTop);

		/// <summary>
		/// Returns every problem assigned to the user, with no mandator filter.
		/// </summary>
		IList LoadProblemsByAssignedUser(User _user);

	}
}
