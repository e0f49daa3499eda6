using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
	/// Methods to handle TeamMember Users of a EightDReport.
	/// 
	/// </summary>
	public interface IEightDReportTeamMemberDAO
	{
		/// <summary>
		/// Checks if a user is team-member of a given EightDReport.
		/// </summary>
		/// <param name="_eightDReport"></param>
		/// <param name="_user"></param>
		/// <returns></returns>
		bool IsUserTeamMemberOfEightDReport ( EightDReport _eightDReport, User _user );
        /// <summary>
        /// Clones all TeamMember-Relations from the first EightDReport to the second EightDReport
        /// </summary>
        /// <param name="_firstEightDReport"></param>
        /// <param name="_secondEightDReport"></param>
        void CloneEightDReportTeamMembersFromFirstToSecond(EightDReport _firstEightDReport, EightDReport _secondEightDReport);
        /// <summary>
        /// Adds a user to the EightDReport TeamMemeber List.
        /// </summary>
        /// <param name="_eightDReport"></param>
        /// <param name="_user"></param>
        void AddUserToEightDReportTeamMemeberList(EightDReport _eightDReport, User _user);
        /// <summary>
        /// Removes a User from the TeamMemberList
        /// </summary>
        /// <param name="_eightDReport"></param>
        /// <param name="_user"></param>
        void DeleteUserToEightDReportTeamMemeberList(EightDReport _eightDReport, User _user);
        /// <summary>
        /// Loads a Collection of User who are TeamMembers of a particular EightDReport.
        /// </summary>
        /// <param name="_eightDReport"></param>
        /// <returns></returns>
        IList LoadTeamMembersOfEightDReport(EightDReport _eightDReport);
        /// <summary>
        /// Loads the EightDReport-TeamMember-Users into a DataTable
        /// </summary>
        /// <param name="_eightDReport"></param>
        /// <param name="_sortColumn">Column to sort on</param>
        /// <param name="_sortDirection">Direction of order</param>
        /// <returns>DataTable</returns>
        DataTable LoadTeamMembersOfEightDReportIntoDataTable(EightDReport _eightDReport, string _sortColumn, string _sortDirection);
	}
}
