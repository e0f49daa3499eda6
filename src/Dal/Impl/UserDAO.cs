using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Users are rows of tbUser. Relation tables: tbUser_tbRole (roles), tbRole_tbRight (rights of
    /// a role), tbUser_tbSupportTeam (teams), tbUser_tbSubstitute (tbSubstituteUser_ID may log in
    /// as tbUser_ID), tbSupportCategory_tbSupportTeam (teams of a category). The searches return
    /// the columns of tbUser.
    /// </summary>
    public class UserDAO : AbstractDAO, IUserDAO
    {
        private const string UserColumnsForGUI = "u.tbUser_ID, u.boUserId, u.discriminator, u.loginName, u.firstName, u.lastName, u.email, u.businessPhone, u.status, u.dateCreated, u.lastLoginDate";

        public User LoadByLoginName(string _loginName)
        {
            return LoadSingle<User>("SELECT * FROM tbUser WHERE loginName = @p0", _loginName);
        }

        public User LoadById(long _id)
        {
            return LoadById<User>(_id);
        }

        public User LoadByCustomerIdentificationParameter(string _identificationParameter)
        {
            return LoadSingle<User>("SELECT * FROM tbUser WHERE customerIdentificationParameter = @p0", _identificationParameter);
        }

        public User LoadByEmail(string _email)
        {
            return LoadSingle<User>("SELECT * FROM tbUser WHERE email = @p0", _email);
        }

        /// <summary>
        /// The user of the 8D report of the problem, null when the problem has none.
        /// </summary>
        public User LoadUserOfEightDReportByProblem(Problem _problem)
        {
            IList users = LoadCollection<User>("SELECT u.* FROM tbUser u JOIN tb8DReport r ON r.tbUser_ID = u.tbUser_ID WHERE r.tbSupportCase_ID = @p0 ORDER BY r.tb8DReport_ID", _problem);
            return users.Count > 0 ? (User)users[0] : null;
        }

        public User LoadByName(string _firstName, string _lastName, bool _includeCustomers)
        {
            return LoadSingle<User>("SELECT * FROM tbUser WHERE firstName = @p0 AND lastName = @p1" + (_includeCustomers ? string.Empty : " AND discriminator <> @p2"),
                _firstName, _lastName, Customer.DISCRIMINATOR_CUSTOMER);
        }

        public void Save(User _user)
        {
            SaveObject(_user);
        }

        public void DeleteAssignedSubstitutesOfUser(long _tbUserID)
        {
            Execute("DELETE FROM tbUser_tbSubstitute WHERE tbUser_ID = @p0", _tbUserID);
        }

        public void SaveAssignedSubstitutesOfUser(long _tbUserID, IList _substituteUserIDs)
        {
            foreach (long substituteId in CaseQueryFilter.Ids(_substituteUserIDs))
            {
                Execute("INSERT INTO tbUser_tbSubstitute (tbUser_ID, tbSubstituteUser_ID) SELECT @p0, @p1 WHERE NOT EXISTS (SELECT 1 FROM tbUser_tbSubstitute WHERE tbUser_ID = @p0 AND tbSubstituteUser_ID = @p1)", _tbUserID, substituteId);
            }
        }

        public int LoadUserCountWithSameLoginname(string _loginName, long _userID)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbUser WHERE loginName = @p0 AND tbUser_ID <> @p1", _loginName, _userID));
        }

        /// <summary>
        /// The other users whose e-mail field (addresses separated by ';' or spaces) holds one of
        /// the addresses; columns tbUser_ID and email.
        /// </summary>
        public DataTable SearchUserEmailsByEmailList(IEnumerable<string> _emailList, long _userId)
        {
            return Query("SELECT tbUser_ID, email FROM tbUser WHERE tbUser_ID <> @p0 AND regexp_split_to_array(email, '[; ]+') && @p1", _userId, new List<string>(_emailList).ToArray());
        }

        public DataTable SearchUsers(UserSearchParams _filters, int _selectTop)
        {
            List<object> values = new List<object>();
            string where = UserFilter(_filters, values);
            return Query("SELECT u.* FROM tbUser u WHERE TRUE" + where + UsersSortClause.OrderBy(_filters.SortColumn, _filters.SortDirection, "u.lastName") + Top(_selectTop, values), values.ToArray());
        }

        /// <summary>
        /// The users that match the filters and, by AssignmentFilterType, are (ASSIGNED), are not
        /// (UNASSIGNED) or may be (ALL) assigned to the team or role; column isAssigned tells which.
        /// </summary>
        public DataTable SearchUsersAssigned(UserSearchParams _filters, long _objectId, AssignmentUserType.UserAssignment _type, string _assignmentFilter, int _selectTop)
        {
            List<object> values = new List<object> { _objectId };
            string assigned = _type == AssignmentUserType.UserAssignment.SupportTeam
                ? "EXISTS (SELECT 1 FROM tbUser_tbSupportTeam a WHERE a.tbUser_ID = u.tbUser_ID AND a.tbSupportTeam_ID = @p0)"
                : "EXISTS (SELECT 1 FROM tbUser_tbRole a WHERE a.tbUser_ID = u.tbUser_ID AND a.tbRole_ID = @p0)";
            string assignment;
            if (AssignmentFilterType.ASSIGNED.Equals(_assignmentFilter)) assignment = " AND " + assigned;
            else if (AssignmentFilterType.UNASSIGNED.Equals(_assignmentFilter)) assignment = " AND NOT " + assigned;
            else assignment = string.Empty;
            string where = UserFilter(_filters, values);
            return Query("SELECT u.*, " + assigned + " AS isAssigned FROM tbUser u WHERE TRUE" + assignment + where
                + UsersSortClause.OrderBy(_filters.SortColumn, _filters.SortDirection, "u.lastName") + Top(_selectTop, values), values.ToArray());
        }

        /// <summary>
        /// The users that match the filters and belong to a team of the mandator that is assigned to
        /// one of the categories; with rights given (separated by commas), only those that have one
        /// of them in a role of the mandator.
        /// </summary>
        public DataTable SearchUsersOfSupportTeams(UserSearchParams _filters, string _right, Mandator _mandator, List<SupportCategory> _supportCategories)
        {
            List<object> values = new List<object> { _mandator, CaseQueryFilter.Ids(_supportCategories) };
            StringBuilder sql = new StringBuilder("SELECT u.* FROM tbUser u WHERE EXISTS (SELECT 1 FROM tbUser_tbSupportTeam ut JOIN tbSupportTeam t ON t.tbSupportTeam_ID = ut.tbSupportTeam_ID "
                + "JOIN tbSupportCategory_tbSupportTeam ct ON ct.tbSupportTeam_ID = t.tbSupportTeam_ID WHERE ut.tbUser_ID = u.tbUser_ID AND t.tbMandator_ID = @p0 AND ct.tbSupportCategory_ID = ANY(@p1))");
            if (!string.IsNullOrEmpty(_right))
            {
                sql.Append(" AND ").Append(RightCondition("ri.boRightId = ANY(@p" + values.Count + ")", "@p0"));
                values.Add(SplitRights(_right));
            }
            sql.Append(UserFilter(_filters, values));
            sql.Append(UsersSortClause.OrderBy(_filters.SortColumn, _filters.SortDirection, "u.lastName"));
            return Query(sql.ToString(), values.ToArray());
        }

        /// <summary>
        /// The users that match the filters, have an 8D report right (8DReport.*) in a role of the
        /// mandator and are not yet assigned.
        /// </summary>
        public DataTable SearchUsersQualifiedForEightDReport(UserSearchParams _filters, IList _alreadyAssignedUsers, Mandator _mandator, int _selectTop)
        {
            List<object> values = new List<object> { _mandator, CaseQueryFilter.Ids(_alreadyAssignedUsers) };
            string sql = "SELECT u.* FROM tbUser u WHERE NOT (u.tbUser_ID = ANY(@p1)) AND " + RightCondition("ri.boRightId LIKE '8DReport.%'", "@p0") + UserFilter(_filters, values);
            return Query(sql + UsersSortClause.OrderBy(_filters.SortColumn, _filters.SortDirection, "u.lastName") + Top(_selectTop, values), values.ToArray());
        }

        /// <summary>
        /// Columns ID and LASTNAME ("lastName firstName") of the users that hold the right.
        /// </summary>
        public DataTable FindUsersByRight(string _boRightId, Mandator _mandator)
        {
            return Query("SELECT u.tbUser_ID AS ID, (u.lastName || ' ' || u.firstName) AS LASTNAME FROM tbUser u WHERE u.status <> @p2 AND "
                + RightCondition("ri.boRightId = @p0", _mandator != null ? "@p1" : null) + " ORDER BY LASTNAME", _boRightId, _mandator, Status.Deleted);
        }

        /// <summary>
        /// The users this one may log in as, only those with a role.
        /// </summary>
        public IList LoadUsersToSubstitute(User _substitute)
        {
            return LoadCollection<User>("SELECT u.* FROM tbUser u JOIN tbUser_tbSubstitute s ON s.tbUser_ID = u.tbUser_ID WHERE s.tbSubstituteUser_ID = @p0 "
                + "AND EXISTS (SELECT 1 FROM tbUser_tbRole ur WHERE ur.tbUser_ID = u.tbUser_ID) ORDER BY u.lastName, u.firstName", _substitute);
        }

        public IList LoadAssignedSubstitutesForUser(User _userToSubstitute)
        {
            return LoadCollection<User>("SELECT u.* FROM tbUser u JOIN tbUser_tbSubstitute s ON s.tbSubstituteUser_ID = u.tbUser_ID WHERE s.tbUser_ID = @p0 ORDER BY u.lastName, u.firstName", _userToSubstitute);
        }

        /// <summary>
        /// The users with a role (with a role that is no customer role when asked) that are not
        /// deleted and not in the list.
        /// </summary>
        public IList LoadAvailableSubstitutesForUser(IList _usersToExclude, bool _searchOnlyNonCustomerRoles)
        {
            return LoadCollection<User>("SELECT u.* FROM tbUser u WHERE u.status <> @p1 AND NOT (u.tbUser_ID = ANY(@p0)) AND EXISTS (SELECT 1 FROM tbUser_tbRole ur JOIN tbRole r ON r.tbRole_ID = ur.tbRole_ID WHERE ur.tbUser_ID = u.tbUser_ID"
                + (_searchOnlyNonCustomerRoles ? " AND r.isCustomerRole = FALSE" : string.Empty) + ") ORDER BY u.lastName, u.firstName", CaseQueryFilter.Ids(_usersToExclude), Status.Deleted);
        }

        /// <summary>
        /// The users, not deleted, that hold the right in one of their roles (of the mandator, when given).
        /// </summary>
        public IList LoadUsersByRight(string _right, Mandator _mandator)
        {
            return LoadCollection<User>("SELECT u.* FROM tbUser u WHERE u.status <> @p2 AND " + RightCondition("ri.boRightId = @p0", _mandator != null ? "@p1" : null)
                + " ORDER BY u.lastName, u.firstName", _right, _mandator, Status.Deleted);
        }

        /// <summary>
        /// The ids of LoadUsersByRight, separated by commas ("" for none).
        /// </summary>
        public string LoadUsersIdListByRight(string _right, Mandator _mandator)
        {
            DataTable table = Query("SELECT u.tbUser_ID FROM tbUser u WHERE u.status <> @p2 AND " + RightCondition("ri.boRightId = @p0", _mandator != null ? "@p1" : null)
                + " ORDER BY u.tbUser_ID", _right, _mandator, Status.Deleted);
            string[] ids = new string[table.Rows.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = Convert.ToString(table.Rows[i]["tbUser_ID"]);
            }
            return string.Join(",", ids);
        }

        public DataTable LoadUsersBySupportTeam(SupportTeam _supportTeam)
        {
            throw new NotSupportedException();
        }

        public User LoadByIdentificationParameter(string _guId)
        {
            return LoadSingle<User>("SELECT * FROM tbUser WHERE identificationParameter = @p0", _guId);
        }

        /// <summary>
        /// The users with a task of the mandator whose status is neither 100 nor 106.
        /// </summary>
        public IList LoadUsersAssignedToTasks(Mandator _mandator)
        {
            return LoadCollection<User>("SELECT u.* FROM tbUser u WHERE EXISTS (SELECT 1 FROM tbTask t WHERE t.tbUser_ID = u.tbUser_ID AND t.tbMandator_ID = @p0 AND t.status NOT IN (100, 106)) ORDER BY u.lastName, u.firstName", _mandator);
        }

        /// <summary>
        /// The users that created a task of the mandator.
        /// </summary>
        public IList LoadUsersCreatedTasks(Mandator _mandator)
        {
            return LoadCollection<User>("SELECT u.* FROM tbUser u WHERE EXISTS (SELECT 1 FROM tbTask t WHERE t.tbCreatedByUser_ID = u.tbUser_ID AND t.tbMandator_ID = @p0) ORDER BY u.lastName, u.firstName", _mandator);
        }

        public IList LoadUsersByIds(IList _usersIDsList)
        {
            return LoadCollection<User>("SELECT * FROM tbUser WHERE tbUser_ID = ANY(@p0) ORDER BY lastName, firstName", (object)CaseQueryFilter.Ids(_usersIDsList));
        }

        public User LoadByRegistrationIdentificationParameter(string _registrationGuId)
        {
            return LoadSingle<User>("SELECT * FROM tbUser WHERE registrationIdentificationParameter = @p0", _registrationGuId);
        }

        /// <summary>
        /// The users (operator "=") or the others (operator "&lt;&gt;") by discriminator "U", not
        /// deleted, created in the period; for the GUI the display columns only, else all.
        /// </summary>
        public DataTable GetRawDataExport(DateTime _startDate, DateTime _endDate, string _userFilterDbOperator, string _sortColumn, string _sortOrder, bool _prepareForGUI)
        {
            if (_userFilterDbOperator != "=" && _userFilterDbOperator != "<>") throw new ArgumentException("Invalid operator: " + _userFilterDbOperator);
            return Query("SELECT " + (_prepareForGUI ? UserColumnsForGUI : "u.*") + " FROM tbUser u WHERE u.discriminator " + _userFilterDbOperator + " @p0 AND u.status <> @p1 AND u.dateCreated >= @p2 AND u.dateCreated <= @p3"
                + UsersSortClause.OrderBy(_sortColumn, _sortOrder, "lastName"), User.DISCRIMINATOR_USER, Status.Deleted, _startDate, _endDate);
        }

        /// <summary>
        /// The login history of the period; for the GUI without the row id.
        /// </summary>
        public DataTable GetRawDataExportUserLogins(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForGUI)
        {
            return Query("SELECT " + (_prepareForGUI ? "loginName, action, dateCreated" : "*") + " FROM tbLoginHistory WHERE dateCreated >= @p0 AND dateCreated <= @p1"
                + UsersSortClause.OrderBy(_sortColumn, _sortOrder, "dateCreated"), _startDate, _endDate);
        }

        public void ResetCurrentRoleAssignmentForAllUsers(Role _role)
        {
            Execute("UPDATE tbUser SET tbRole_ID = NULL WHERE tbRole_ID = @p0", _role);
        }

        public void ResetTechnicianQualification(long _tbTechnicianQualificationID)
        {
            Execute("UPDATE tbUser SET tbTechnicianQualification_ID = NULL WHERE tbTechnicianQualification_ID = @p0", _tbTechnicianQualificationID);
        }

        public int LoadUserCountWithSameExternalContactNumber(string _externalContactNumber, long _tbUserID)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbUser WHERE externalContactNumber = @p0 AND tbUser_ID <> @p1", _externalContactNumber, _tbUserID));
        }

        /// <summary>
        /// The active users created in the period that have a role of the mandator, one row per
        /// team of the mandator they belong to (one with an empty team when none).
        /// </summary>
        public DataTable GetRawDataExportUserAndTeam(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator)
        {
            return Query("SELECT " + (_prepareForGUI ? UserColumnsForGUI : "u.*") + ", t.name AS supportTeam FROM tbUser u "
                + "LEFT JOIN (tbUser_tbSupportTeam ut JOIN tbSupportTeam t ON t.tbSupportTeam_ID = ut.tbSupportTeam_ID AND t.tbMandator_ID = @p0) ON ut.tbUser_ID = u.tbUser_ID "
                + "WHERE u.status = @p1 AND u.dateCreated >= @p2 AND u.dateCreated <= @p3 AND EXISTS (SELECT 1 FROM tbUser_tbRole ur JOIN tbRole r ON r.tbRole_ID = ur.tbRole_ID WHERE ur.tbUser_ID = u.tbUser_ID AND r.tbMandator_ID = @p0)"
                + UsersSortClause.OrderBy(_sortColumn, _sortOrder, "lastName"), _mandator, Status.Active, _startDate, _endDate);
        }

        public User LoadUserByRemoteAuthenticationId(string _remoteAuthenticationId)
        {
            return LoadSingle<User>("SELECT * FROM tbUser WHERE remoteAuthenticationId = @p0", _remoteAuthenticationId);
        }

        /// <summary>
        /// "EXISTS (a right of one of u's roles meets the condition)", the role of the mandator bound
        /// at the given parameter, any role when that is null.
        /// </summary>
        private static string RightCondition(string _rightCondition, string _mandatorParameter)
        {
            return "EXISTS (SELECT 1 FROM tbUser_tbRole ur JOIN tbRole ro ON ro.tbRole_ID = ur.tbRole_ID JOIN tbRole_tbRight rr ON rr.tbRole_ID = ro.tbRole_ID "
                + "JOIN tbRight ri ON ri.tbRight_ID = rr.tbRight_ID WHERE ur.tbUser_ID = u.tbUser_ID AND " + _rightCondition
                + (_mandatorParameter != null ? " AND ro.tbMandator_ID = " + _mandatorParameter : string.Empty) + ")";
        }

        private static string[] SplitRights(string _rights)
        {
            string[] rights = _rights.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < rights.Length; i++) rights[i] = rights[i].Trim();
            return rights;
        }

        private static string Top(int _selectTop, List<object> _values)
        {
            if (_selectTop <= 0) return string.Empty;
            _values.Add(_selectTop);
            return " LIMIT @p" + (_values.Count - 1);
        }

        /// <summary>
        /// The conditions of the search parameters on the user alias u, each starting with " AND ";
        /// texts match where the column contains them, ignoring case.
        /// </summary>
        private static string UserFilter(UserSearchParams _filters, List<object> _values)
        {
            StringBuilder where = new StringBuilder();
            if (_filters.NamesList != null && _filters.NamesList.Length > 0)
            {
                string p = Bind(_values, _filters.NamesList);
                where.Append(" AND (u.loginName = ANY(" + p + ") OR u.firstName = ANY(" + p + ") OR u.lastName = ANY(" + p + ") OR (u.lastName || ' ' || u.firstName) = ANY(" + p + "))");
            }
            if (_filters.UserQuickSearch != null)
            {
                foreach (string term in _filters.UserQuickSearch)
                {
                    if (string.IsNullOrEmpty(term)) continue;
                    string p = Bind(_values, term);
                    where.Append(" AND (" + Contains("u.loginName", p) + " OR " + Contains("u.firstName", p) + " OR " + Contains("u.lastName", p) + " OR " + Contains("u.email", p) + ")");
                }
            }
            if (!string.IsNullOrEmpty(_filters.Discriminator)) where.Append(" AND u.discriminator = " + Bind(_values, _filters.Discriminator));
            if (!string.IsNullOrEmpty(_filters.LoginName)) where.Append(" AND " + Contains("u.loginName", Bind(_values, _filters.LoginName)));
            if (!string.IsNullOrEmpty(_filters.FirstName)) where.Append(" AND " + Contains("u.firstName", Bind(_values, _filters.FirstName)));
            if (!string.IsNullOrEmpty(_filters.LastName)) where.Append(" AND " + Contains("u.lastName", Bind(_values, _filters.LastName)));
            if (!string.IsNullOrEmpty(_filters.Email)) where.Append(" AND " + Contains("u.email", Bind(_values, _filters.Email)));
            if (_filters.RoleID != UserSearchParams.RoleEmpty)
            {
                where.Append(" AND EXISTS (SELECT 1 FROM tbUser_tbRole fr WHERE fr.tbUser_ID = u.tbUser_ID AND fr.tbRole_ID = " + Bind(_values, _filters.RoleID) + ")");
            }
            if (_filters.Status != UserSearchParams.StatusEmpty) where.Append(" AND u.status = " + Bind(_values, _filters.Status));
            if (_filters.OmitDeleted) where.Append(" AND u.status <> " + Bind(_values, Status.Deleted));
            if (_filters.LoggedInOnly) where.Append(" AND u.tbUser_ID = ANY(" + Bind(_values, CaseQueryFilter.Ids(_filters.LoggedInUserList)) + ")");
            return where.ToString();
        }

        private static string Bind(List<object> _values, object _value)
        {
            _values.Add(_value);
            return "@p" + (_values.Count - 1);
        }

        private static string Contains(string _column, string _parameter)
        {
            return _column + " ILIKE '%' || " + _parameter + " || '%'";
        }
    }
}
