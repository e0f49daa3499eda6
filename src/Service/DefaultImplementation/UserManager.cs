/*
 * Manages user records through a DAO: lookups, saving with timestamps and derived fields, soft
 * deletion, password reset tokens and substitute assignments. It also builds customer and user
 * searches from named metafilters held in a shared metasearch. Every single-user save goes through
 * SaveUser(User), and the transactional overloads then update roles, support teams, substitutes,
 * qualifications and zip codes. Customer searches start at CreateSearch and take filters from
 * request parameters. PerformCustomerSearch then adds the current user's visibility restriction
 * and the not-deleted filter before Searcher runs, and it can retry phone searches with shortened
 * numbers. All collaborators come in through setters and must be set before any method uses them.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Net.Mail;
using System.Security.Principal;
using CalsaVel.Domain;
using CalsaVel.Data;
using CalsaVel.Support;
using Spring.Dao;
using Spring.Transaction.Interceptor;
using log4net;


namespace CalsaVel.Service.DefaultImplementation {

	/// <summary>
	/// Collaborators are given through properties; most of them are write-only, so only this class
	/// reads them.
	/// </summary>
	public class UserManager : IUserManager {
		protected static readonly ILog log = LogManager.GetLogger(typeof(UserManager));
		protected ICommunicationManager communicationManager;
		/// <summary>
		/// Source of every named metafilter ("Keyword", "MyCompany", "Phone" and so on) used below;
		/// CreateSearch also builds new searches from it.
		/// </summary>
		private IMetaSearch customerMetaSearch;
		private IGlobalSettings globalSettings;
		protected IUserDAO userDAO;
		private IUserRoleManager userRoleManager;
		private IUserSupportTeamManager userSupportTeamManager;
		private ITechnicianQualificationManager technicianQualificationManager;
		private ITechnicianManager technicianManager;

		public ICommunicationManager CommunicationManager {
			set { communicationManager = value; }
		}

		public IMetaSearch CustomerMetaSearch {
			protected get { return customerMetaSearch; }
			// Stores the result of value.Clone() rather than the passed instance, and all later
			// metafilter lookups use that stored object.
			set { customerMetaSearch = value.Clone(); }
		}

		public IGlobalSettings GlobalSettings {
			get { return globalSettings; }
			set { globalSettings = value; }
		}

		/// <summary>
		/// Runs every search in this class; CreateSearch also depends on it, so it must be set
		/// before any search method is called.
		/// </summary>
		public Searcher Searcher { protected get; set; }

		public IUserDAO UserDAO {
			set { userDAO = value; }
		}

		public IUserRoleManager UserRoleManager {
			set { userRoleManager = value; }
		}

		public IUserSupportTeamManager UserSupportTeamManager {
			set { userSupportTeamManager = value; }
		}

		public ITechnicianQualificationManager TechnicianQualificationManager {
			set { technicianQualificationManager = value; }
		}

		public ITechnicianManager TechnicianManager {
			set { technicianManager = value; }
		}
		
		/// <summary>
		/// Supplies the current principal and user that AddCustomerDataRestrictiveFilter uses to
		/// limit which customers a search returns.
		/// </summary>
		public IUserContextManager UserContextManager { get; set; }

		public User GetUserByLoginName(string _loginname) {
			return userDAO.LoadByLoginName(_loginname);
		}

		public User GetUserById(long _id) {
			return userDAO.LoadById(_id);
		}

		public User GetUserByCustomerIdentificationParameter(string _identificationParameter) {
			return userDAO.LoadByCustomerIdentificationParameter(_identificationParameter);
		}

		public IList GetUsersToSubstitute(User _substitute) {
			IList users = userDAO.LoadUsersToSubstitute(_substitute);
			return users;
		}

		public User GetUserByEmail(string _email) {
			return userDAO.LoadByEmail(_email);
		}

		/// <summary>
		/// Only password, change date, status and identification parameter are taken over; every
		/// other field comes from the stored record, so stale fields on the passed object are not
		/// written.
		/// </summary>
		public void ChangeUserPassword(User _user) {
			// we need the whole user
			User completeUser = userDAO.LoadById(_user.Id);

			// update password
			completeUser.password = _user.password;

			// update date of last password change
			completeUser.lastPasswordChangeDate = DateTime.UtcNow;

			// A stored status of 2 becomes 0 on a password change. GetWebServicePersonifiedUser
			// creates its placeholder user with that same value 2.
			if (completeUser.status == 2) {
				completeUser.status = 0;
			}
			// Clearing the parameter invalidates any reset link. GetUserByIdentificationParameter
			// returns null for an empty value, so the old GUID can no longer find this user.
			completeUser.identificationParameter = string.Empty;
			userDAO.Save(completeUser);
		}

		/// <param name="_salutation">translated greeting message</param>
		public void RequestPassword(string _loginname, string _salutation) {
			// find user
			User user;
			// The token and its timestamp are saved before the status check, so even a deleted
			// user gets a new token, but no mail is sent for that user.
			try {
				// retrieve user
				user = userDAO.LoadByLoginName(_loginname);

				// reset identification parameter
				user.identificationParameterCreatedDate = DateTime.UtcNow;
				user.identificationParameter = Guid.NewGuid().ToString();
				userDAO.Save(user);
			} catch (EmptyResultDataAccessException) {
				user = null;
			}
			
			if (user != null && user.status != Status.Deleted) {
				// send e-mail
				try {
					communicationManager.SendRequestedPassword(user, _salutation);
				} catch (SendNotificationException e) {
					log.Error("SendRequestedPassword failed during RequestPassword", e);
				}
			}
		}
	    
		/// <summary>
		/// For a new user, tmpUser is a freshly constructed User, so lastPasswordChangeDate is set
		/// whenever the password differs from that default value. For a stored user it is set only
		/// when the password differs from the one in the database.
		/// </summary>
		public virtual void SaveUser(User _user) {
			User tmpUser = new User();
			if (_user.isPersistent()) {
				tmpUser = GetUserById(_user.Id);
			}

			if (!_user.password.Equals(tmpUser.password)) {
				_user.lastPasswordChangeDate = DateTime.UtcNow;
			}

			if (!_user.isPersistent()) {
				_user.dateCreated = DateTime.UtcNow;
			}
			_user.dateLastChanged = DateTime.UtcNow;
			// Recomputes searchPhone and searchFax from the individual numbers on every save, so
			// the search columns follow the phone fields.
			UpdateSearchPhone(_user);

			userDAO.Save(_user);
			// GenerateBoId runs only after the first Save, so it sees the user as it is once
			// saved. The second Save stores the generated id, and later saves skip this step
			// because boUserId is then set.
			if (string.IsNullOrEmpty(_user.boUserId)) {
				_user.boUserId = GenerateBoId(_user);
				userDAO.Save(_user);	
			}
			
		}

		/// <summary>
		/// searchPhone combines the two business numbers, the private number and the mobile number;
		/// searchFax combines the business and private fax. Both are built by
		/// PhoneNumberUtils.CreateSearchPhoneString.
		/// </summary>
		protected void UpdateSearchPhone(User _user) {
			_user.searchPhone = PhoneNumberUtils.CreateSearchPhoneString(_user.businessPhone, _user.businessPhone2, _user.privatePhone, _user.mobilePhone);
			_user.searchFax = PhoneNumberUtils.CreateSearchPhoneString(_user.businessFax, _user.privateFax);
		}

		[Transaction]
		public void SaveUser(User _user, IList _assignedRoleIds, IList _assignedSupportTeamIds, IList _assignedSubstituteIds, IList _qualifications) {
			// Passes a typed null for zip codes, so this overload never touches a technician's zip
			// codes.
			SaveUser(_user, _assignedRoleIds, _assignedSupportTeamIds, _assignedSubstituteIds, _qualifications, (IList<string>)null);
		}

		[Transaction]
		public void SaveUser(User _user, IList _assignedRoleIds, IList _assignedSupportTeamIds, IList _assignedSubstituteIds, IList _qualifications, IList<string> _zipCodes) {
			// The user is saved first so that _user.Id is set for the assignment updates below,
			// which all key on it. The [Transaction] attribute covers the whole sequence.
			SaveUser(_user);
			// A null list leaves that assignment unchanged, while a non-null empty list is handed
			// to the manager as the new set.
			if (_assignedRoleIds != null) {
				userRoleManager.UpdateAssignedUserRoles(_user, _assignedRoleIds);
			}

			if (_assignedSupportTeamIds != null) {
				userSupportTeamManager.UpdateAssignedUserSupportTeams(_user, _assignedSupportTeamIds);
			}
			if (_assignedSubstituteIds != null) {
				UpdateAssignedSubstituteUsers(_user, _assignedSubstituteIds);
			}
			// Qualifications are only updated for users whose discriminator marks them as
			// technicians; for other users the list is ignored.
			if (_user.discriminator == Technician.DISCRIMINATOR_TECHNICIAN && _qualifications != null) {
				technicianQualificationManager.UpdateAssignedUserQualifications(_user, _qualifications);
			}
			// Unlike the other lists, an empty zip code list also leaves the stored codes alone.
			// Existing codes are deleted before the new ones are added, so the result replaces
			// rather than merges.
			if (_zipCodes != null && _zipCodes.Count > 0) {
				technicianManager.DeleteTechnicianZipCodes(_user.Id);
				technicianManager.AddTechnicianZipCodes(_user.Id, _zipCodes);
			}
		}

		/// <summary>
		/// Soft delete: the record stays and only its status changes, which the StatusNot filter
		/// and the status checks above rely on.
		/// </summary>
		public void DeleteUser(User _user) {
			_user.status = Status.Deleted;
			userDAO.Save(_user);
		}

		[Transaction]
		public void DeleteUsersById(IList _userIds) {
			// Each id is converted with Convert.ToInt64, so the list may hold any convertible
			// type. All deletions run in one transaction.
			for (int i = 0; i < _userIds.Count; i++) {
				long userId = Convert.ToInt64(_userIds[i]);
				User user = userDAO.LoadById(userId);
				DeleteUser(user);
			}
		}

		public virtual DataTable SearchUsers(UserSearchParams _filters) {
			// The DAO gets globalSettings.selectTopNumber as a limit on how many rows come back;
			// the same value is passed in the other user searches below.
			DataTable foundUsers = userDAO.SearchUsers(_filters, globalSettings.selectTopNumber);
			return foundUsers;
		}

		public virtual DataTable SearchCustomers(CustomerSearchParams _filters) {
			ISearch search = CreateSearch();
			AddCustomerFiltersToSearch(search, _filters);
			return PerformCustomerSearch(search);
		}

		public DataTable SearchUsersDependingOnUserAssignment(UserSearchParams _filters, string _assignmentFilter, long _objectId, AssignmentUserType.UserAssignment _type) {
			DataTable foundUsers = userDAO.SearchUsersAssigned(_filters, _objectId, _type, _assignmentFilter, globalSettings.selectTopNumber);
			return foundUsers;
		}

		public DataTable SearchUsersBySupportTeams(string _right, Mandator _mandator, List<SupportCategory> _supportCategories) {
			UserSearchParams searchFilters = new UserSearchParams();
			// Only active users are considered. The right, mandator and support categories are
			// passed to the DAO as they are.
			searchFilters.Status = Status.Active;
			DataTable users = userDAO.SearchUsersOfSupportTeams(searchFilters, _right, _mandator, _supportCategories);
			return users;
		}


		public DataTable SearchUsersQualifiedForEightDReport(UserSearchParams _filters, IList _alreadyAssignedUsers, Mandator _mandator) {
			DataTable foundUsers = userDAO.SearchUsersQualifiedForEightDReport(_filters, _alreadyAssignedUsers, _mandator, globalSettings.selectTopNumber);
			return foundUsers;
		}

		public DataTable SearchCustomersForConfigurationItem(string _searchTerm, bool _showOnlyAssigned, long _configurationItemId, string _sortColumn, string _sortOrder) {
			ISearch search = CreateSearch();
			// The sort command is added before any filter; the keyword filter below is added only
			// for a non-empty search term.
			search.AddSortCommand(new SortCommand(_sortColumn, SortCommand.ParseSortDirection(_sortOrder)));
			AddConfigurationItemFilter(search, _configurationItemId, _showOnlyAssigned);
			if (!string.IsNullOrEmpty(_searchTerm)) {
				IMetaFilter metaFilter = customerMetaSearch.MetaFilters["Keyword"];
				FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
				parameters["Keyword"].Value = _searchTerm;
				search.AddFilter(metaFilter.Name, parameters);
			}

			DataTable customer = PerformCustomerSearch(search);
			return customer;
		}


		public DataTable SearchCustomersForConfigurationItem(CustomerSearchParams _filters, long _configurationItemId, bool _onlyShowAssigned) {
			ISearch search = CreateSearch();
			AddCustomerFiltersToSearch(search, _filters);
			AddConfigurationItemFilter(search, _configurationItemId, _onlyShowAssigned);
			return PerformCustomerSearch(search);
		}

		/// <summary>
		/// Both parameters go to the "CustomerConfigurationItem" metafilter; showOnlyAssigned
		/// chooses between assigned customers and all customers for that item.
		/// </summary>
		private void AddConfigurationItemFilter(ISearch _search, long _configurationItemId, bool _onlyShowAssigned) {
			IMetaFilter metaFilter = customerMetaSearch.MetaFilters["CustomerConfigurationItem"];
			FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
			parameters["customerConfigurationItem"].Value = _configurationItemId;
			parameters["showOnlyAssigned"].Value = _onlyShowAssigned;
			_search.AddFilter(metaFilter.Name, parameters);
		}

		protected void GetOnlyContactsOfCurrentCompany(ISearch _search, Company _company) {
			// Any earlier company filter is removed first, so calling this again on the same
			// search replaces the company instead of stacking a second filter.
			_search.RemoveFilterByName("OnlyCompanyContact");
			IMetaFilter metaFilter = customerMetaSearch.MetaFilters["OnlyCompanyContact"];
			FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
			parameters["CompanyID"].Value = _company.Id;
			_search.AddFilter("OnlyCompanyContact", parameters);
		}

		public DataTable PerformCustomerQuickSearch(ISearch _search, string _keyword) {
			// The old keyword filter is always removed, so a null or empty keyword clears the
			// keyword restriction on a reused search instead of keeping the previous one.
			_search.RemoveFilterByName("Keyword");
			if (!string.IsNullOrEmpty(_keyword)) {
				IMetaFilter metaFilter = customerMetaSearch.MetaFilters["Keyword"];
				FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
				parameters["Keyword"].Value = _keyword;
				_search.AddFilter("Keyword", parameters);
			}
			
			DataTable result = PerformCustomerSearch(_search);
			return result;
		}

		public bool ValidateLoginnameToBeUniqueForUserId(string _loginName, long _userId) {
			int counter = userDAO.LoadUserCountWithSameLoginname(_loginName, _userId);
			// The DAO counts users with this login name, given _userId, and the name counts as
			// unique only when that count is zero.
			return counter == 0;
		}

		public List<string> SearchUserEmailsByEmailList(string _emailAddresses, long _userId) {
			// Addresses may be separated by semicolons, spaces or both, and empty pieces are
			// dropped. For example, "a; b" becomes ["a", "b"].
			string[] emails = _emailAddresses.Split(new Char[] {';', ' '}, StringSplitOptions.RemoveEmptyEntries);
			var results = new List<string>(emails);

			DataTable emailsList = userDAO.SearchUserEmailsByEmailList(results, _userId);

			// The list is reused for the result. After the DAO call it holds only the addresses
			// from the database rows that also appear in the input.
			results.Clear();
			foreach (DataRow emailRow in emailsList.Rows) {
				string dbEmailAddresses = emailRow["email"].ToString();
				// A stored field may itself hold several addresses. If the input is ["a", "b"] and
				// a row holds "b;c", only "b" is kept. An address found in several rows is added
				// once per row.
				List<string> commonEmails = GetCommonEmails(dbEmailAddresses, emails);

				results.AddRange(commonEmails);
			}

			return results;
		}

		private List<string> GetCommonEmails(string _emailAddresses, ICollection<string> _emailList) {
			string[] emails = _emailAddresses.Split(new Char[] {';', ' '}, StringSplitOptions.RemoveEmptyEntries);
			var results = new List<string>();
			foreach (string emailAddress in emails) {
				// Matching uses the default string equality of the array, so it is case-sensitive
				// and needs the exact text.
				if (_emailList.Contains(emailAddress)) {
					results.Add(emailAddress);
				}
			}

			return results;
		}

		public bool ValidateExternalContactNumberToBeUniqueForUserId(string _externalContactNumber, long _tbUserId) {
			int counter = userDAO.LoadUserCountWithSameExternalContactNumber(_externalContactNumber, _tbUserId);
			return counter == 0;
		}
		
		public IList GetAvailableSubstituteUsers(User _userToSubstitute, IList _assignedSubstituteUsers) {
			// A new list is built so that adding the user to exclude does not change the caller's
			// list of assigned substitutes.
			IList alreadyAssigned = new ArrayList(_assignedSubstituteUsers);
			alreadyAssigned.Add(_userToSubstitute);

			// Customers may only be offered as substitutes to another customer; for any other
			// discriminator customers are left out.
			bool withoutCustomers = !_userToSubstitute.discriminator.Equals(Customer.DISCRIMINATOR_CUSTOMER);
			IList users = userDAO.LoadAvailableSubstitutesForUser(alreadyAssigned, withoutCustomers);
			return users;
		}

		public IList GetAssignedSubstituteUsers(User _userToSubstitute) {
			IList users = new ArrayList();
			// A user not yet saved has no stored substitutes, so an empty ArrayList comes back
			// without asking the DAO.
			if (_userToSubstitute.isPersistent()) {
				users = userDAO.LoadAssignedSubstitutesForUser(_userToSubstitute);
			}
			return users;
		}

		public IList GetUsersByRight(string _right, Mandator _mandator) {
			return userDAO.LoadUsersByRight(_right, _mandator);
		}

		public string GetUsersIdListByRight(string _right, Mandator _mandator) {
			return userDAO.LoadUsersIdListByRight(_right, _mandator);
		}

		public IList GetUsersAssignedToTasks(Mandator _mandator) {
			return userDAO.LoadUsersAssignedToTasks(_mandator);
		}

		public IList GetUsersCreatedTasks(Mandator _mandator) {
			return userDAO.LoadUsersCreatedTasks(_mandator);
		}

		public User GetUserByName(string _firstName, string _lastName, bool _includeCustomers) {
			return userDAO.LoadByName(_firstName, _lastName, _includeCustomers);
		}

		public void UpdateAssignedSubstituteUsers(User _user, IList _assignedSubstituteUserIds) {
			// Existing assignments are deleted only for a stored user and then replaced by the
			// given ids; a new user has none to delete.
			if (_user.isPersistent()) {
				userDAO.DeleteAssignedSubstitutesOfUser(_user.Id);
			}
			userDAO.SaveAssignedSubstitutesOfUser(_user.Id, _assignedSubstituteUserIds);
		}

		public DataTable FindUsersByRight(string _boRightId, Mandator _mandator) {
			return userDAO.FindUsersByRight(_boRightId, _mandator);
		}

		public User GetUserOfEightDReportByProblem(Problem _problem) {
			return userDAO.LoadUserOfEightDReportByProblem(_problem);
		}

		public User GetUserByIdentificationParameter(string _guId) {
			User user = null;
			try {
				// A null or empty GUID returns null without asking the DAO, and an unknown GUID
				// also ends as null through the catch below.
				if (!string.IsNullOrEmpty(_guId)) {
					user = userDAO.LoadByIdentificationParameter(_guId);
					// The token is valid for identificationParameterValidityInterval days from its
					// creation. With an interval of 2, a token created at 10:00 expires at 10:00
					// two days later, and from then on this returns null.
					DateTime upperLimit = user.identificationParameterCreatedDate.AddDays(globalSettings.identificationParameterValidityInterval);
					if (upperLimit.CompareTo(DateTime.UtcNow) == -1) {
						// identification parameter expired
						user = null;
					}
					// Deleted users are refused even with a valid token.
					if (user != null && user.status == Status.Deleted) {
						// deleted user
						user = null;
					}
				}
			} catch (EmptyResultDataAccessException) {
				user = null;
			}
			return user;
		}

		public virtual DataTable GetRawDataExport(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForGUI) {
			return userDAO.GetRawDataExport(_startDate, _endDate, "=", _sortColumn, _sortOrder, _prepareForGUI);
		}

		public DataTable GetRawDataExportUserLogins(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForGUI) {
			return userDAO.GetRawDataExportUserLogins(_startDate, _endDate, _sortColumn, _sortOrder, _prepareForGUI);
		}

		public void UnregisterPollsForUser(User _user) {
			// The user is reloaded by customerIdentificationParameter rather than by Id. Clearing
			// that parameter as well as pollEmails means the same value cannot find the user
			// again.
			User completeUser = userDAO.LoadByCustomerIdentificationParameter(_user.customerIdentificationParameter);

			// update flags
			completeUser.pollEmails = false;
			completeUser.customerIdentificationParameter = string.Empty;
			userDAO.Save(completeUser);
		}

		public User GetWebServicePersonifiedUser() {
			User user;
			try {
				// The lookup by login name throws EmptyResultDataAccessException when no such user
				// exists, and only then is the user created.
				user = GetUserByLoginName("webservice");
			} catch (EmptyResultDataAccessException) {
				// Created with notifications off, status 2 and the default locale, then saved
				// through SaveUser, which sets the dates and boUserId. Later calls find this
				// record by its login name.
				user = new User();
				user.emailNotification = false;
				user.escalationEmails = false;
				user.status = 2;
				user.locale = globalSettings.defaultLocale;
				user.loginName = "webservice";
				user.lastName = "1stAnswer WebService";
				SaveUser(user);
			}
			return user;
		}

		public DataTable GetRawDataExportUserAndTeam(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortDirection, bool _prepareForGUI, Mandator _mandator) {
			return userDAO.GetRawDataExportUserAndTeam(_startDate, _endDate, _sortColumn, _sortDirection, _prepareForGUI, _mandator);
		}

		public IList GetUsersByIds(IList _usersIdsList) {
			return userDAO.LoadUsersByIds(_usersIdsList);
		}

		public User GetUserByRemoteAuthenticationId(string _remoteAuthenticationId) {
			return userDAO.LoadUserByRemoteAuthenticationId(_remoteAuthenticationId);
		}

		public virtual string GenerateBoId(User _user) {
			// The default business id is the numeric Id as text. SaveUser calls this after the
			// first save, and subclasses may override it.
			return _user.Id.ToString();
		}

		public ISearch CreateSearch() {
			return Searcher.CreateSearch(customerMetaSearch);
		}

		public DataTable PerformCustomerSearch(ISearch _search) {
			// Calls the full overload and throws away the searched phone number.
			string sVal;
			DataTable res = PerformCustomerSearch(_search, out sVal);
			return res;
		}

		public virtual DataTable PerformCustomerSearch(ISearch _search, out string _searchedPhoneNumber) {
			// Both the visibility restriction and the not-deleted filter are added each time,
			// before the phone filter is read or run.
			AddCustomerDataRestrictiveFilter(_search);
			AddDefaultFilters(_search);
			
			DataTable result;

			// Null unless exactly one "Phone" filter exists in the search or a child search, so
			// truncation only ever applies to a single number.
			IFilter phoneFilter = GetPhoneFilter(_search); // only one phone number can be searched

			// With truncation switched off (0 or less) or no phone filter, the search runs once.
			if (globalSettings.truncatePhoneNumber <= 0 || phoneFilter == null) {
				_searchedPhoneNumber = phoneFilter == null?string.Empty:GetPhoneFilterValue(phoneFilter);
				// Rewrites the filter value into the search-phone format used by
				// CreateSearchPhoneString before the search runs.
				SetPhoneFilterValue(_search);
				result = Searcher.Execute(_search);
			} else {
				int truncateCounter = 0;
				bool truncateSuccessful;
				string phoneFilterValue = GetPhoneFilterValue(phoneFilter);
				
				// Runs once, then each retry drops the last character of the phone value. With
				// truncatePhoneNumber 2 and no hits, it searches with the full number, then one
				// character shorter, then two shorter, then stops: at most truncatePhoneNumber + 1
				// searches.
				do {
					// Reports the value that the last executed search started from, so the caller
					// sees which shortened number produced the result.
					_searchedPhoneNumber = GetPhoneFilterValue(phoneFilter);
					SetPhoneFilterValue(_search);
					result = Searcher.Execute(_search);

					truncateSuccessful = TryTruncatePhoneFilter(phoneFilter, truncateCounter);
					truncateCounter++;
				} while (result.Rows.Count == 0 && truncateSuccessful != false);

				// reset original phone number
				UpdatePhoneFilterValue(phoneFilter, phoneFilterValue);
			}

			return result;
		}

		protected void AddCustomerDataRestrictiveFilter(ISearch _search) {
			IPrincipal principal = UserContextManager.CurrentPrincipal;
			User user = UserContextManager.CurrentUser;

			// Users with Customer.Display.All see every customer and get no filter here.
			if (!principal.IsInRole("Customer.Display.All")) {
				// The hierarchy filter needs a company. A user with the hierarchy right but no
				// company falls through to the MyCompany branch.
				if (principal.IsInRole("Customer.Display.MyCompanyHierarchy") && user.company != null) {
					BuildSearchMyCompanyHierarchy(_search);
				} else {
					// The MyCompany filter always gets the user id. It gets the company id only
					// when the user has Customer.Display.MyCompany and a company, and otherwise
					// gets 0.
					BuildSearchMyCompany(_search, principal.IsInRole("Customer.Display.MyCompany"));
				}
			}
		}

		private void BuildSearchMyCompanyHierarchy(ISearch _search) {
			User user = UserContextManager.CurrentUser;
			// Removing by name first keeps one restriction per search, even when the same ISearch
			// goes through PerformCustomerSearch more than once.
			_search.RemoveFilterByName("MyCompanyHierarchy");
			IMetaFilter metaFilter = customerMetaSearch.MetaFilters["MyCompanyHierarchy"];
			FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
			parameters["CompanyID"].Value = user.company != null ? user.company.Id : 0;
			_search.AddFilter(metaFilter.Name, parameters);
		}

		private void BuildSearchMyCompany(ISearch _search, bool _includeMyCompany) {
			User user = UserContextManager.CurrentUser;
			_search.RemoveFilterByName("MyCompany");
			IMetaFilter metaFilter = customerMetaSearch.MetaFilters["MyCompany"];
			FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
			// Example: a user without the MyCompany right but with a company still gets CompanyId
			// 0, so only the UserId parameter is a real value.
			parameters["CompanyId"].Value = user.company != null && _includeMyCompany ? user.company.Id : 0;
			parameters["UserId"].Value = user.Id;
			_search.AddFilter(metaFilter.Name, parameters);
		}

		/// <summary>
		/// Searches for the single customer id through the Customer filter, then adds the current
		/// user's own restriction on top. It returns true only if at least one row survives, and a
		/// null result counts as no access.
		/// </summary>
		public virtual bool HasCurrentUserRightToSeeCustomerData(long _customerId) {
			ISearch search = CreateSearch();
			IMetaFilter metaFilter = customerMetaSearch.MetaFilters["Customer"];
			FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
			parameters["UserId"].Value = _customerId;
			search.AddFilter(metaFilter.Name, parameters);

			// Only the visibility restriction is added here, without AddDefaultFilters, so a
			// deleted customer is not excluded by status in this check.
			AddCustomerDataRestrictiveFilter(search);
			DataTable customerResult = Searcher.Execute(search);

			if (customerResult == null || customerResult.Rows.Count <= 0) {
				return false;
			}

			return true;
		}

		private IFilter GetPhoneFilter(ISearch _search) {
			IFilter searchedPhoneFilter = null;
			FilterCollection filters = _search.GetFilterFromSearchOrChildSearch("Phone");
			// No "Phone" filter, or two or more of them, gives null, and callers then treat the
			// search as having no phone number.
			if (filters.Count == 1) {
				searchedPhoneFilter = filters[0];
			}
			return searchedPhoneFilter;
		}

		private void SetPhoneFilterValue(ISearch _search) {
			IFilter phoneFilter = GetPhoneFilter(_search); 
			if (phoneFilter != null) {
				// Writes the formatted number through a new lookup by name on the search, reading
				// the old value from the filter found by GetPhoneFilter.
				_search.GetFilterFromSearchOrChildSearch("Phone").GetFilter("Phone").Parameters["PhoneNumber"].Value =
					PhoneNumberUtils.CreateSearchPhoneString(phoneFilter.Parameters["PhoneNumber"].Value.ToString());
			}
		}

		private string GetPhoneFilterValue(IFilter _filter) {
			string searchedPhoneNumber = _filter.Parameters["PhoneNumber"].Value.ToString();
			return searchedPhoneNumber;
		}

		public string GetPhoneFilterValue(ISearch _search) {
			string phoneNumber = string.Empty;
			IFilter phoneFilter = GetPhoneFilter(_search);
			if (phoneFilter != null) {
				phoneNumber = GetPhoneFilterValue(phoneFilter);
			}

			return phoneNumber;
		}

		public DataTable GetSlaAssignedContacts(ServiceLevelAgreement _sla, string _keyword, bool _onlyAssigned) {
			ISearch search = CreateSearch();
			IMetaFilter metaFilter = customerMetaSearch.MetaFilters["ServiceLevelAgreementUser"];
			FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
			parameters["ServiceLevelAgreementId"].Value = _sla.Id;
			// The metafilter takes the flag as the integer 1 or 0 rather than a bool.
			parameters["OnlyAssigned"].Value = _onlyAssigned ? 1 : 0;
			search.AddFilter(metaFilter.Name, parameters);

			// The quick search replaces any keyword filter and goes through PerformCustomerSearch,
			// so the visibility and not-deleted filters apply here too.
			return PerformCustomerQuickSearch(search, _keyword);
		}

		private bool TryTruncatePhoneFilter(IFilter _filter, int _truncateCounter) {
			bool truncateSuccessful;
			string phoneFilterValue = GetPhoneFilterValue(_filter);

			// Fails once the counter reaches truncatePhoneNumber or the value is already empty,
			// which guarantees the retry loop above ends.
			if (_truncateCounter < globalSettings.truncatePhoneNumber && !string.IsNullOrEmpty(phoneFilterValue)) {
				phoneFilterValue = phoneFilterValue.Substring(0, phoneFilterValue.Length - 1);
				UpdatePhoneFilterValue(_filter, phoneFilterValue);
				truncateSuccessful = true;
			} else {
				truncateSuccessful = false;
			}

			return truncateSuccessful;
		}

		private void UpdatePhoneFilterValue(IFilter _filter, string _phoneFilterValue) {
			_filter.Parameters["PhoneNumber"].Value = _phoneFilterValue;
		}

		#region Support for Customer search

		private void AddCustomerFiltersToSearch(ISearch _search, CustomerSearchParams _filters) {
			// Each criterion adds a filter only when its value is non-empty (or positive, or
			// non-null), so blank fields of the search form do not restrict the result.
			var builder = new SearchFilterBuilder(customerMetaSearch, _search);

			if (!string.IsNullOrEmpty(_filters.CaseID)) {
				builder.AddFilter("CaseID", "caseID", _filters.CaseID);
			}

			if (!string.IsNullOrEmpty(_filters.City)) {
				// IncludeCompanyFields chooses between a metafilter that also matches company data
				// and a "WithoutCompany" variant; City, ContactNumber, Email, Phone and ZipCode
				// follow this pattern.
				builder.AddFilter(_filters.IncludeCompanyFields ? "City" : "CityWithoutCompany", "city", _filters.City);
			}

			if (!string.IsNullOrEmpty(_filters.CompanyName)) {
				builder.AddFilter("CompanyName", "name", _filters.CompanyName);
			}

			if (!string.IsNullOrEmpty(_filters.ConfigurationItemBoId)) {
				// Configuration item, country and locale criteria go through child filters, with
				// the child metafilter name given first and the parameter name last.
				builder.AddChildFilter("ConfigurationItem", "BOID", "ConfigurationItemBOID", _filters.ConfigurationItemBoId);
			}

			// Group ids of zero or less are treated as not set.
			if (_filters.ConfigurationItemCustomAttributeGroup > 0) {
				builder.AddFilter("ConfigurationItemGroup", "configurationItemGroup", _filters.ConfigurationItemCustomAttributeGroup);
			}

			if (!string.IsNullOrEmpty(_filters.ConfigurationItemName)) {
				builder.AddChildFilter("ConfigurationItem", "Name", "ConfigurationItemName", _filters.ConfigurationItemName);
			}

			if (!string.IsNullOrEmpty(_filters.Country)) {
				builder.AddChildFilter("Country", "FreeText", "boCountryID", _filters.Country);
			}

			if (!string.IsNullOrEmpty(_filters.CustomerNumber)) {
				builder.AddFilter(_filters.IncludeCompanyFields ? "ContactNumber" : "ContactNumberWithoutCompany", "ContactNumber", _filters.CustomerNumber);
			}

			if (_filters.DateConfigurationItemCreatedFrom != null) {
				builder.AddChildFilter("ConfigurationItem", "DateCreatedFrom", "ConfigurationItemDateCreatedFrom", _filters.DateConfigurationItemCreatedFrom);
			}

			if (_filters.DateConfigurationItemCreatedTo != null) {
				builder.AddChildFilter("ConfigurationItem", "DateCreatedTo", "ConfigurationItemDateCreatedTo", _filters.DateConfigurationItemCreatedTo);
			}

			if (!string.IsNullOrEmpty(_filters.Email)) {
				builder.AddFilter(_filters.IncludeCompanyFields ? "Email" : "EmailWithoutCompany", "Email", _filters.Email);
			}

			if (!string.IsNullOrEmpty(_filters.FirstName)) {
				builder.AddFilter("FirstName", "FirstName", _filters.FirstName);
			}

			if (!string.IsNullOrEmpty(_filters.LastName)) {
				builder.AddFilter("LastName", "LastName", _filters.LastName);
			}

			if (!string.IsNullOrEmpty(_filters.Locale)) {
				builder.AddChildFilter("Locale", "FreeText", "boLocaleID", _filters.Locale);
			}

			if (!string.IsNullOrEmpty(_filters.LoginName)) {
				builder.AddFilter("LoginName", "LoginName", _filters.LoginName);
			}

			if (!string.IsNullOrEmpty(_filters.Phone)) {
				builder.AddFilter(_filters.IncludeCompanyFields ? "Phone" : "PhoneWithoutCompany", "PhoneNumber", _filters.Phone);
			}
			if (!string.IsNullOrEmpty(_filters.ZipCode)) {
				builder.AddFilter(_filters.IncludeCompanyFields ? "ZipCode" : "ZipCodeWithoutCompany", "zip", _filters.ZipCode);
			}

			// The default sort is replaced only when both column and direction are given; with
			// only one of them the search keeps its existing sort.
			if(!string.IsNullOrEmpty(_filters.SortColumn) && !string.IsNullOrEmpty(_filters.SortDirection)) { 
				_search.ClearSortCommands();
				var sortCommand = new SortCommand(_filters.SortColumn, SortCommand.ParseSortDirection(_filters.SortDirection));
				_search.AddSortCommand(sortCommand);
			}

			if (_filters.ConfigurationItemsCustomAttributes != null && _filters.ConfigurationItemsCustomAttributes.Count > 0) {
				AddCustomAttributeFilters(_filters.ConfigurationItemsCustomAttributes, "CustomerCICustomAttribute", builder);
			}

			if (_filters.CustomAttributes != null && _filters.CustomAttributes.Count > 0) {
				AddCustomAttributeFilters(_filters.CustomAttributes, "CustomerCustomAttribute", builder);
			}
		}

		/// <summary>
		/// Always restricts to contacts assigned to the company. With _onlyContactOfCompany the
		/// "OnlyCompanyContact" filter is added as well, replacing any earlier one.
		/// </summary>
		public void AddCompanyAssignedContactsFilterToSearch(ISearch _search, Company _company, bool _onlyContactOfCompany) {
			IMetaFilter companyAssignedContactsFilter = customerMetaSearch.MetaFilters["CompanyContactPerson"];
			FilterParameterCollection companyAssignedContactsParameter = companyAssignedContactsFilter.CreateBlankParameters();
			companyAssignedContactsParameter["CompanyID"].Value = _company.Id;
			_search.AddFilter("CompanyContactPerson", companyAssignedContactsParameter);
			if (_onlyContactOfCompany) {
				GetOnlyContactsOfCurrentCompany(_search, _company);
			}
		}

		public DataTable PerformUserQuickSearch(ISearch _search, string _keyword, string _sortColumn, string _sortDirection) {
			// The keyword filter is added even for an empty keyword, and this search skips the
			// customer visibility restriction that PerformCustomerSearch applies.
			IMetaFilter metaFilter = customerMetaSearch.MetaFilters["KeywordUser"];
			FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
			parameters["Keyword"].Value = _keyword;
			_search.AddFilter(metaFilter.Name, parameters);

			AddUserDefaultFilters(_search);

			// Without a sort column the existing sort commands stay. _sortDirection is only parsed
			// when a column is given.
			if (!string.IsNullOrEmpty(_sortColumn)) {
				_search.ClearSortCommands();
				var sortCommand = new SortCommand(_sortColumn, SortCommand.ParseSortDirection(_sortDirection));
				_search.AddSortCommand(sortCommand);
			}

			return Searcher.Execute(_search);
		}

		private void AddUserDefaultFilters(ISearch _search) {
			IMetaFilter metaFilter = customerMetaSearch.MetaFilters["Discriminator"];
			FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
			// Limits results to the plain user discriminator, so customers and other user kinds
			// are left out of user quick searches.
			parameters["Discriminator"].Value = User.DISCRIMINATOR_USER;
			_search.AddFilter(metaFilter.Name, parameters);

			AddDefaultFilters(_search);
		}

		/// <summary>
		/// Every customer and user search built here excludes records with the Deleted status,
		/// matching the soft delete in DeleteUser. Subclasses can add more defaults.
		/// </summary>
		protected virtual void AddDefaultFilters(ISearch _search) {
			IMetaFilter metaFilter = customerMetaSearch.MetaFilters["StatusNot"];
			FilterParameterCollection parameters = metaFilter.CreateBlankParameters();
			parameters["StatusID"].Value = Status.Deleted;
			_search.AddFilter(metaFilter.Name, parameters);
		}

		private void AddCustomAttributeFilters(IList _customAttributes, string _attributeType, SearchFilterBuilder _searchFilterBuilder) {
			// create Ids to be searchable
			var attributes = new DataTable();
			// The context table holds one row per attribute, with its template id and UI element
			// type, for the builder to use with this attribute type.
			attributes.Columns.Add("tbCustomAttributeTemplate_ID", typeof(int));
			attributes.Columns.Add("uiElement", typeof(string));

			foreach (CustomAttribute customAttribute in _customAttributes) {
				DataRow row = attributes.NewRow();
				row["tbCustomAttributeTemplate_ID"] = customAttribute.CustomAttributeTemplate.Id;
				row["uiElement"] = customAttribute.CustomAttributeTemplate.uiElement;
				attributes.Rows.Add(row);
			}

			// The context is registered once for the attribute type before the filters are added,
			// then one filter per attribute follows with that attribute's value.
			_searchFilterBuilder.SetContextForFilter(_attributeType, attributes);

			foreach (CustomAttribute customAttribute in _customAttributes) {
				_searchFilterBuilder.AddCustomAttributeFilter(_attributeType, customAttribute.CustomAttributeTemplate.Id, customAttribute.Value);
			}
		}
		#endregion
	}
}
