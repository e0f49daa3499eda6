using System;
using System.Collections;
using System.Collections.Generic;

using System.Data;

using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// User manager interface.
    /// </summary>
    public interface IUserManager
    {
        #region public methods

        #region GET methods

        /// <summary>
        /// Loads a user by database id.
        /// </summary>
        User GetUserById(long _id);

        /// <summary>
        /// Looks up a user by login name; login names are kept unique through
        /// ValidateLoginnameToBeUniqueForUserId.
        /// </summary>
        User GetUserByLoginName(string _loginname);

        /// <summary>
        /// Resolves a customer from an identification parameter used by external callers.
        /// </summary>
        User GetUserByCustomerIdentificationParameter(string _identificationParameter);

        /// <summary>
        /// Finds a user by e-mail address.
        /// </summary>
        User GetUserByEmail(string _email);

        /// <summary>
        /// This method searches for a user by a given full name.
        /// </summary>
        /// <param name="_firstName">The users FirstName. Must not be null or empty.</param>
        /// <param name="_lastName">The users LastName. Must not be null or empty.</param>
        /// <param name="_includeCustomers">If <b>true</b> also customers will be searched. If <b>false</b> only users (Role=null) will be considered.</param>
        /// <returns>A user object or <b>null</b> if no corresponding user could be found.</returns>
        User GetUserByName(string _firstName, string _lastName, bool _includeCustomers);

        /// <summary>
        /// Get <see cref="User"/> who is 8DReport's creator
        /// </summary>
        /// <param name="_problem"><see cref="Problem"/></param>
        /// <returns>User as creator or <b>NULL</b> if no matching user was found.</returns>
        User GetUserOfEightDReportByProblem(Problem _problem);

        /// <summary>
        /// Returns the user under whose identity web service requests are processed.
        /// </summary>
        User GetWebServicePersonifiedUser();

        #endregion

        #region CRUD methods

        /// <summary>
        /// Saves the user without touching role, team or substitute assignments.
        /// </summary>
        void SaveUser(User _user);

        /// <summary>
        /// Saves the user together with full replacement lists of role ids, support team ids,
        /// substitute ids and qualifications.
        /// </summary>
        void SaveUser(User _user, IList _assignedRoleIds, IList _assignedSupportTeamIds,
                      IList _assignedSubstituteIds, IList _qualifications);

        /// <summary>
        /// As above, additionally storing the zip codes assigned to the user.
        /// </summary>
        void SaveUser(User _user, IList _assignedRoleIds, IList _assignedSupportTeamIds,
                      IList _assignedSubstituteIds, IList _qualifications, IList<string> _zipCodes);

        /// <summary>
        /// Persists a changed password of the given user.
        /// </summary>
        void ChangeUserPassword(User _user);

        /// <summary>
        /// Replaces the user's substitutes with the given id list.
        /// </summary>
        void UpdateAssignedSubstituteUsers(User _user, IList _assignedSubstituteUserIds);

        /// <summary>
        /// Deletes one user.
        /// </summary>
        void DeleteUser(User _user);

        /// <summary>
        /// Deletes every user whose id is in the list.
        /// </summary>
        void DeleteUsersById(IList _userIds);

        #endregion

        /// <summary>
        /// Sends the user a password by mail, addressed with the given salutation.
        /// </summary>
        void RequestPassword(String _loginname, String _salutation);

        /// <summary>
        /// Returns whether the login name is free, ignoring the user with _userId so a user can
        /// keep its own name on save.
        /// </summary>
        bool ValidateLoginnameToBeUniqueForUserId(String _loginName, long _userId);

        /// <summary>
        /// Lists users the given substitute may stand in for.
        /// </summary>
        IList GetUsersToSubstitute(User _substitute);

        /// <summary>
        /// Lists candidate substitutes, excluding those already assigned.
        /// </summary>
        IList GetAvailableSubstituteUsers(User _userToSubstitute, IList _assignedSubstituteUsers);

        /// <summary>
        /// Lists substitutes currently assigned to the user.
        /// </summary>
        IList GetAssignedSubstituteUsers(User _userToSubstitute);

        /// <summary>
        /// Get all <see cref="User"/> objects, which belongs to the given Support teams and is assigned a specified right.
        /// </summary>
        /// <param name="_right">Right as <see cref="String"/></param>
        /// <param name="_mandator"><see cref="Mandator"/></param>
        /// <returns>List of <see cref="User"/></returns>
        IList GetUsersByRight(String _right, Mandator _mandator);

        /// <summary>
        /// Get all user ids of users, which belongs to the given Support teams and is assigned a specified right.
        /// </summary>
        /// <remarks>This is an optimized version of getUsersByRight(String, Mandator) for huge amount of users. Can be useful for search filter according user as search value.</remarks>
        /// <param name="_right">Right as <see cref="String"/></param>
        /// <param name="_mandator"><see cref="Mandator"/></param>
        /// <returns>List of user ids as comma separated values.</returns>
        string GetUsersIdListByRight(String _right, Mandator _mandator);

        /// <summary>
        /// Get all <see cref="User"/> objects, which assigned to the given Mandator.
        /// </summary>
        IList GetUsersAssignedToTasks(Mandator _mandator);

        /// <summary>
        /// Get all <see cref="User"/> objects, that created a task for the given Mandator.
        /// </summary>
        IList GetUsersCreatedTasks(Mandator _mandator);

        /// <summary>
        /// Gets all <see cref="User"/> objects that have the given Ids.
        /// </summary>
        IList GetUsersByIds(IList _usersIdsList);

        /// <summary>
        /// This method performs the search for users (NOT customers).
        /// </summary>
        /// <param name="_filters">The object, which contains the search parameter. Data from the GUI.</param>
        /// <returns>A DataTable representing the search result.</returns>
        DataTable SearchUsers(UserSearchParams _filters);

        /// <summary>
        /// This method performs the search for customers (NOT users).
        /// </summary>
        /// <param name="_filters">The object, which contains the search parameter. Data from the GUI.</param>
        /// <returns>A DataTable representing the search result.</returns>
        DataTable SearchCustomers(CustomerSearchParams _filters);

        /// <summary>
        /// This method is to perform user search depending on the assignment filter.
        /// In the GUI the assignment filter can have 2 values as in <see cref=" AssignmentUserType.UserAssignment"/> enum.
        /// </summary>
        /// <remarks> The return type contains all the data about the user who fits for the given search criteria.</remarks>
        /// <param name="_filters">UserSearchParams object which has different params for the search.</param>
        /// <param name="_assignmentFilter">The assignment filter.</param>
        /// <param name="_objectId">The id of the object which 
        /// has List-pane having all the assigned user entries.</param>
        /// <param name="_type"> <see cref="AssignmentUserType.UserAssignment">user assignment</see></param>
        /// <returns>datatable for all the users.</returns>
        DataTable SearchUsersDependingOnUserAssignment(UserSearchParams _filters,
                                                       String _assignmentFilter,
                                                       long _objectId,
                                                       AssignmentUserType.UserAssignment _type);

        /// <summary>
        /// Search all users related to a specific support team
        /// which has also a specifc right, that fits to the 
        /// search filter criteria.
        /// </summary>
        /// <param name="_right">Search filter for right</param>
        /// <param name="_mandator">Mandator to look for support teams</param>
        /// <param name="_supportCategories">List of support categories to get support teams of</param>
        /// <returns>DataTable with search results</returns>
        DataTable SearchUsersBySupportTeams(String _right, Mandator _mandator, List<SupportCategory> _supportCategories);

        /// <summary>
        /// This method performs the search of user that are qualified for 8DReports
        /// </summary>
        /// <param name="_filters">The object, which contains the search parameter. Data from the GUI.</param>
        /// <param name="_alreadyAssignedUsers">IList which contains already assigned Users</param>
        /// <param name="_mandator">Current mandator object.</param>
        /// <returns>A DataTable representing the search result.</returns>
        DataTable SearchUsersQualifiedForEightDReport(UserSearchParams _filters, IList _alreadyAssignedUsers, Mandator _mandator);

        /// <summary>
        /// This method performs the search for customers.
        /// When decide for a customer, then there wouldn't have to do sanity checks, which depends on
        /// choosen mandator's right flags.
        /// </summary>
        /// <param name="_searchTerm">Search criteria is the string entered by user in the UI.</param>
        /// <param name="_showOnlyAssigned">Decided if the CI should be searched in the customers as well.</param>
        /// <param name="_configurationItemId">ConfigurationItem for which we look for customers</param>
        /// <param name="_sortColumn">Sorting column</param>
        /// <param name="_sortOrder">Sorting order</param>
        /// <returns>A DataTable representing the search result.</returns>
        DataTable SearchCustomersForConfigurationItem(String _searchTerm, bool _showOnlyAssigned, long _configurationItemId, string _sortColumn, string _sortOrder);

        /// <summary>
        /// This method performs the search for customers.
        /// When decide for a customer, then there wouldn't have to do sanity checks, which depends on
        /// choosen mandator's right flags.
        /// </summary>
        /// <param name="_filters">Customer search params</param>
        /// <param name="_configurationItemId">ConfigurationItem for which we look for customers.</param>
        /// <param name="_onlyShowAssigned">Indicates if only assigned config items should be shown.</param>
        DataTable SearchCustomersForConfigurationItem(CustomerSearchParams _filters, long _configurationItemId, bool _onlyShowAssigned);

        /// <summary>
        /// Get users by their right and mandator.
        /// </summary>
        /// <param name="_right">right of user as string</param>
        /// <param name="_mandator">Mandator of user</param>
        /// <returns>A data table with host, platform, customerkey, username and guid of user.</returns>
        DataTable FindUsersByRight(String _right, Mandator _mandator);


        /// <summary>
        /// Looks up a user by its identification value.
        /// </summary>
        User GetUserByIdentificationParameter(string _guId);

        /// <summary>
        /// This method is to Export the users as well as customers raw data.
        /// </summary>
        /// <param name="_startDate"> start date</param>
        /// <param name="_endDate">end date</param>
        /// <param name="_sortColumn">Sorting column</param>
        /// <param name="_sortOrder">Sorting order</param>
        /// <param name="_prepareForGUI"> checks whether preparation should be done for gui.</param>
        /// <returns>Data table containing the raw data of users and customers.</returns>
        DataTable GetRawDataExport(DateTime _startDate, DateTime _endDate, String _sortColumn, String _sortOrder, bool _prepareForGUI);

        /// <summary>
        /// This method is to Export the users as well as customers raw data including LastLoginDate.
        /// </summary>
        /// <param name="_startDate"> start date</param>
        /// <param name="_endDate">end date</param>
        /// <param name="_sortColumn">Sorting column</param>
        /// <param name="_sortOrder">Sorting order</param>
        /// <param name="_prepareForGUI"> checks whether preparation should be done for gui.</param>
        /// <returns>Data table containing the raw data of users and customers.</returns>
        DataTable GetRawDataExportUserLogins(DateTime _startDate, DateTime _endDate, String _sortColumn, String _sortOrder, bool _prepareForGUI);

        /// <summary>
        /// Get a list of user display email adress for a userlist based on a semicolon separted list of email adresses.
        /// </summary>
        /// <param name="_emailAddresses">Semicolon separted list of email adresses.</param>
        /// <param name="_userId">Use id to exclude from search.</param>
        List<string> SearchUserEmailsByEmailList(string _emailAddresses, long _userId);

        /// <summary>
        /// Validates the external contact number to be unique for a <see cref ="User"/> 
        /// </summary>
        /// <param name="_externalContactNumber">external contact number</param>
        /// <param name="_tbUserId">tbUser Id</param>
        /// <returns>true i.e different user contains the same external contact number false otherwise</returns>
        bool ValidateExternalContactNumberToBeUniqueForUserId(string _externalContactNumber, long _tbUserId);

        /// <summary>
        /// Unregister the polls for the user.
        /// </summary>
        /// <param name="_user"><see cref ="User"/></param>
        void UnregisterPollsForUser(User _user);

        /// <summary>
        /// Gets the raw datat export user and team.
        /// </summary>
        /// <param name="_startDate">The start date.</param>
        /// <param name="_endDate">The end date.</param>
        /// <param name="_sortColumn">The _sort column.</param>
        /// <param name="_sortDirection">The _sort direction.</param>
        /// <param name="_prepareForGUI">if set to <c>true</c> [_prepare for GUI].</param>
        /// <param name="_mandator">The mandator.</param>
        DataTable GetRawDataExportUserAndTeam(DateTime _startDate, DateTime _endDate, String _sortColumn, String _sortDirection,
                                              bool _prepareForGUI, Mandator _mandator);

        /// <summary>
        /// Gets the user by identity provider id.
        /// </summary>
        /// <param name="_remoteAuthenticationId">The remote authentication id.</param>
        /// <returns>Matching user or null</returns>
        User GetUserByRemoteAuthenticationId(string _remoteAuthenticationId);

        /// <summary>
        /// Generates the bo id.
        /// </summary>
        /// <param name="_user">The _ user.</param>
        string GenerateBoId(User _user);

        /// <summary>
        /// Runs a customer search defined by the search object.
        /// </summary>
        DataTable PerformCustomerSearch(ISearch _search);
        /// <summary>
        /// Same search, also returning the phone number that was searched for.
        /// </summary>
        DataTable PerformCustomerSearch(ISearch _search, out string _searchedPhoneNumber);

        /// <summary>
        /// Creats a search template using the specialized search parameters of this class.
        /// </summary>
        /// <returns><see cref ="ISearch"/></returns>
        ISearch CreateSearch();

        /// <summary>
        /// Gets the current phone filter value for the search.
        /// </summary>
        /// <param name="_search"><see cref ="ISearch"/></param>
        string GetPhoneFilterValue(ISearch _search);

        /// <summary>
        /// Retrieves all the users which are assigned to the specified sla.
        /// </summary>
        /// <param name="_sla">sla</param>
        /// <returns>The assigned contacts result table.</returns>
        DataTable GetSlaAssignedContacts(ServiceLevelAgreement _sla, String _keyword, bool _onlyAssigned);

        /// <summary>
        /// Validate, if right will ok, if so.
        /// </summary>
        /// <returns>bool</returns>
        bool HasCurrentUserRightToSeeCustomerData(long _customerId);

        /// <summary>
        /// Add a specialized filter to the search, so that only contacts for a given company
        /// are present in the result table.
        /// </summary>
        /// <param name="_search">the search</param>
        /// <param name="_company">the selected company</param>
        void AddCompanyAssignedContactsFilterToSearch(ISearch _search, Company _company, bool _onlyContactOfCompany);

        /// <summary>
        /// This method performs the quick search for users (NOT customers).
        /// </summary>
        /// <param name="_search">Search object recieved for this result, to generate from query name.</param>
        /// <param name="_keyword">Search controlled by keyword</param>
        /// <param name="_sortColumn">Sort column of search result</param>
        /// <param name="_sortDirection">Sort direction (asc/desc) of search result</param>
        /// <returns>A DataTable representing the search result.</returns>
        DataTable PerformUserQuickSearch(ISearch _search, string _keyword, string _sortColumn, string _sortDirection);

        /// <summary>
        /// This method performs the quick search for customers (NOT users).
        /// </summary>
        /// <param name="_search">Search object recieved for this result, to generate from query name.</param>
        /// <param name="_keyword">Search controlled by keyword</param>
        /// <returns>A DataTable representing the search result.</returns>
        DataTable PerformCustomerQuickSearch(ISearch _search, string _keyword);

        #endregion
    }
}
