using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Data
{
	/// <summary>
	/// Interface for database access to load a user object from storage
	/// </summary>
	public interface IUserDAO
	{
		/// <summary>
		/// Load a user object by login name
		/// </summary>
		/// <param name="_loginName">user login name</param>
		/// <returns>User</returns>
		User LoadByLoginName(string _loginName);

		/// <summary>
		/// Load a user object by unique id
		/// </summary>
		/// <param name="_id">unique object id</param>
		/// <returns>User</returns>
        User LoadById(long _id);

		/// <summary>
        /// Load a user object by customer identification parameter
		/// </summary>
        /// <param name="_identificationParameter">Identification parameter</param>
        /// <returns>User</returns>
        User LoadByCustomerIdentificationParameter(string _identificationParameter);

        /// <summary>
        /// Loads an user by email
        /// </summary>
        /// <param name="_email">string</param>
        /// <returns>User</returns>
		User LoadByEmail(string _email);

		/// <summary>
		/// Loads User fo a specific Problem object.
		/// This parameter is null if Problem.DataImportParam contains the current ProblemId
		/// </summary>
		/// <param name="_problem">Problem</param>
		/// <returns>User</returns>
		User LoadUserOfEightDReportByProblem(Problem _problem);

		/// <summary>
		/// Load a user by a given name
		/// </summary>
		/// <param name="_firstName">string</param>
		/// <param name="_lastName">string</param>
		/// <param name="_includeCustomers">bool</param>
		/// <returns>User</returns>
		User LoadByName(string _firstName, string _lastName, bool _includeCustomers);

		/// <summary>
		/// Save the given user object
		/// </summary>
		/// <param name="_user">User</param>
		void Save(User _user);

		/// <summary>
		/// Deleted all record for mapped users
		/// </summary>
		/// <param name="_tbUserID">long</param>
		void DeleteAssignedSubstitutesOfUser(long _tbUserID);

		/// <summary>
		/// Save all mapped users for the given user
		/// </summary>
		/// <param name="_tbUserID">long</param>
		/// <param name="_substituteUserIDs">IList</param>
		void SaveAssignedSubstitutesOfUser(long _tbUserID, IList _substituteUserIDs);

		/// <summary>
		/// Check number of user with the same loginname
		/// </summary>
		/// <param name="_loginName">string</param>
		/// <param name="_userID">long</param>
		/// <returns>int</returns>
		int LoadUserCountWithSameLoginname(string _loginName, long _userID);

		/// <summary>
		/// Loads users that are in the email list.
		/// If a user has only one email adress, e.g. email1, but there are multiple addresses, e.g. email1 and email2, 
		/// then the user will be only returned once, but with both email addresses entered
		/// </summary>
		/// <param name="_emailList">IEnumerable list of strings that contain email adresses</param>
		/// <param name="_userId">Id of the user whose email adresses should not be considerd</param>
		/// <returns>Datatable </returns>
		DataTable SearchUserEmailsByEmailList(IEnumerable<string> _emailList, long _userId);

		/// <summary>
		/// Loads all users matching the filter conditions
		/// </summary>
		/// <param name="_filters">UserSearchParams</param>
		/// <param name="_selectTop">int</param>
        /// <returns>DataTable</returns>
		DataTable SearchUsers(UserSearchParams _filters, int _selectTop);

		/// <summary>
		/// Loads all assigned users to incident matching the filter conditions
		/// </summary>
        /// <param name="_filters">UserSearchParams</param>
        /// <param name="_objectId">long</param>
        /// <param name="_type">AssignmentUserType.UserAssignment</param>
        /// <param name="_assignmentFilter">string</param>
        /// <param name="_selectTop">int</param>
        /// <returns>DataTable</returns>
		DataTable SearchUsersAssigned(UserSearchParams _filters, long _objectId, AssignmentUserType.UserAssignment _type, string _assignmentFilter, int _selectTop);

		/// <summary>
		/// Loads all users matching the filter conditions of a team matched by support category and support level
		/// </summary>
        /// <param name="_filters">UserSearchParams</param>
		/// <param name="_right">right idents</param>
		/// <param name="_mandator">Mandator</param>
		/// <param name="_supportCategories"></param>
        /// <returns>DataTable</returns>
    	DataTable SearchUsersOfSupportTeams(UserSearchParams _filters, string _right, Mandator _mandator, List<SupportCategory> _supportCategories);

		/// <summary>
		/// Loads all users, who are defined in the user rights definition file to handle a 8D Report, matching the filter conditions
		/// </summary>
		/// <param name="_mandator">Mandator</param>
        /// <param name="_filters">UserSearchParams</param>
        /// <param name="_alreadyAssignedUsers">IList</param>
        /// <param name="_selectTop">int</param>
        /// <returns>DataTable</returns>
        DataTable SearchUsersQualifiedForEightDReport(UserSearchParams _filters, IList _alreadyAssignedUsers, Mandator _mandator, int _selectTop);

		/// <summary>
		/// Returns a datatable (with columns[ID] and ([LASTNAME]+' '+[FIRSTNAME]) as [LASTNAME]) containing users having a specific right in their roles on the profile
		/// </summary>
		/// <param name="_boRightId">string</param>
		/// <param name="_mandator">The users mandator</param>
		/// <returns>DataTable</returns>
		/// <seealso cref="CalsaVel.Data.IUserRoleDAO.DoesUserPossessesRight"/>
		/// <seealso cref="CalsaVel.Data.IUserDAO.LoadUsersByRight"/>
		/// <seealso cref="CalsaVel.Data.IUserDAO.LoadUsersIdListByRight"/>
		DataTable FindUsersByRight(string _boRightId, Mandator _mandator);

		/// <summary>
		/// Load user objects by substitute.
		/// Only shows users with valid roles
		/// </summary>
		/// <param name="_substitute">User</param>
		/// <returns>IList</returns>
		IList LoadUsersToSubstitute(User _substitute);

		/// <summary>
		/// Load a list of all substitutes assigned to a user. Returns empty list if no substitutes found, never returns null.
		/// </summary>
		/// <param name="_userToSubstitute">User</param>
		/// <returns></returns>
		IList LoadAssignedSubstitutesForUser(User _userToSubstitute);

        /// <summary>
        /// Load a list of all users that can be assigned as substitutes for a given user
        /// </summary>
        /// <param name="_usersToExclude">IList</param>
        /// <param name="_searchOnlyNonCustomerRoles">bool</param>
        IList LoadAvailableSubstitutesForUser(IList _usersToExclude, bool _searchOnlyNonCustomerRoles);

		/// <summary>
		/// Returns a list of users that have the indicated security right under one of their roles, 
		/// the role is NOT only related to a specified mandant.
		/// </summary>
		/// <param name="_right">The right string</param>
		/// <param name="_mandator">Mandator</param>
		/// <returns></returns>
  		IList LoadUsersByRight(string _right, Mandator _mandator);

		/// <summary>
		/// Returns a list of users that have the indicated security right under one of their roles, 
		/// the role is NOT only related to a specified mandant.
		/// </summary>
		/// <param name="_right">The right string</param>
		/// <param name="_mandator">Mandator</param>
		/// <returns></returns>
		string LoadUsersIdListByRight(string _right, Mandator _mandator);

        /// <summary>
        /// Loads all Users by Supportteam
        /// </summary>
        /// <param name="_supportTeam">Supportteam</param>
        /// <returns>DataTable</returns>
        DataTable LoadUsersBySupportTeam(SupportTeam _supportTeam);

		/// <summary>
		/// Load user by GUI registration
		/// </summary>
		/// <param name="_guId">String</param>
		/// <returns>User</returns>
		User LoadByIdentificationParameter(string _guId);

		/// <summary>
		/// Load a list of users that have tasks assigned (user.workinghour!=null AND user.workinghourgroup==null AND status !=100 AND status != 106)
		/// </summary>
		/// <param name="_mandator">Mandator</param>
		/// <returns>IList</returns>
		IList LoadUsersAssignedToTasks(Mandator _mandator);

        /// <summary>
        /// Load a list of users which are assigned to created by information in task.
        /// This users are the root users in tree view (user list), additionaly the user is
        /// assigned to a team which has no user assigned
        /// </summary>
        /// <param name="_mandator">Mandator</param>
        /// <returns>IList</returns>
		IList LoadUsersCreatedTasks(Mandator _mandator);

		/// <summary>
		/// Loads a Collection with users
		/// </summary>
		/// <param name="_usersIDsList">IList</param>
		/// <returns>IList</returns>
		IList LoadUsersByIds(IList _usersIDsList);

		/// <summary>
		/// Loads a user by a given identification parameter (guid)
		/// </summary>
		/// <param name="_registrationGuId">string</param>
        User LoadByRegistrationIdentificationParameter(string _registrationGuId);
		
		/// <summary>
        /// Searches all users with appointments, first level search criterias match user firstname, lastname or registrationdate
        /// Second level search criterias require result to have matching tasks (linkedcase/request for change fields match)
		/// </summary>
    	/// <param name="_startDate">DateTime</param>
		/// <param name="_endDate">DateTime</param>
    	/// <param name="_userFilterDbOperator">string</param>
		/// <param name="_sortColumn">string</param>
    	/// <param name="_sortOrder">string</param>
    	/// <param name="_prepareForGUI">bool</param>
		/// <returns>DataTable</returns>
		DataTable GetRawDataExport(DateTime _startDate, DateTime _endDate, 
			string _userFilterDbOperator,
			string _sortColumn, string _sortOrder, bool _prepareForGUI);

		/// <summary>
		/// Export of login data for a date range. Sort column and order are plain strings, and the
		/// flag shapes the rows for display the same way as in GetRawDataExport.
		/// </summary>
		DataTable GetRawDataExportUserLogins(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForGUI);

		/// <summary>
		/// Affects every user whose current role assignment refers to the given role. It is used
		/// together with role removal, so it belongs before the role itself is deleted.
		/// </summary>
		void ResetCurrentRoleAssignmentForAllUsers(Role _role);

		/// <summary>
		/// Clears references to a technician qualification across all users. Only the ID is passed,
		/// so the qualification object need not be loaded. It pairs with
		/// DeleteTechnicianQualification, which removes the qualification itself.
		/// </summary>
		void ResetTechnicianQualification(long _tbTechnicianQualificationID);

		/// <summary>
		/// Check number of user with the same external contact number
		/// </summary>
		/// <param name="_externalContactNumber">string</param>
		/// <param name="_tbUserID">long</param>
		/// <returns>int</returns>
		int LoadUserCountWithSameExternalContactNumber(string _externalContactNumber, long _tbUserID);

		/// <summary>
		/// Loads all active users with role with profile
        /// </summary>
		/// <param name="_startDate">DateTime</param>
		/// <param name="_endDate">DateTime</param>
        /// <param name="_sortColumn">string</param>
		/// <param name="_sortOrder">string</param>
    	/// <param name="_prepareForGUI">bool</param>
		/// <param name="_mandator">Mandator</param>
	    /// <returns>DataTable</returns>
		DataTable GetRawDataExportUserAndTeam(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator);

		/// <summary>
		/// Load a user based on its authentication settings in a remote source (like Active directory or LDAP)
		/// </summary>
		/// <param name="_remoteAuthenticationId">DomainUser id</param>
		/// <returns>User</returns>
		User LoadUserByRemoteAuthenticationId(string _remoteAuthenticationId);
	}
}
