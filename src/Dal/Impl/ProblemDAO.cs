/*
 * Reads and writes problems, the support cases whose discriminator is 'P', through the query
 * helpers of AbstractDAO. Single objects and plain lists come back as Problem entities. The export
 * and the search return a DataTable built from LIST, which left-joins category, priority, team,
 * user and owner, so a problem missing any of them still appears. Both build their WHERE clause
 * with a CaseQueryFilter: each Add appends a condition, and each P records a value and returns the
 * text that stands for it. The finished query goes to Query together with filter.Values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Dal.Impl
{
    public class ProblemDAO : AbstractDAO, IProblemDAO
    {
        /// <summary>
        /// The columns of a problem (alias c) with its category, priority, team and the login names
        /// of its user and owner.
        /// </summary>
        private const string LIST = "SELECT c.tbSupportCase_ID, c.boSupportCaseId, c.discriminator, c.caseStatus, c.problemTitle, c.problemDescription, c.dateCreated,"
                                    + " c.dateLastChanged, c.dateClosed, c.dateEscalationOverdue, c.escalationLevel, c.isOverdue, c.isPrivate, c.externalTicketId,"
                                    + " c.externalTicketId2, c.tbSupportCategory_ID, sc.boSupportCategoryId, c.tbPriority_ID, p.boPriorityId, c.tbSupportTeam_ID,"
                                    + " st.name AS supportTeamName, c.tbUser_ID, u.loginName, u.firstName, u.lastName, c.tbOwnerUser_ID, o.loginName AS ownerLoginName"
                                    + " FROM tbSupportCase c LEFT JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID"
                                    + " LEFT JOIN tbPriority p ON p.tbPriority_ID = c.tbPriority_ID LEFT JOIN tbSupportTeam st ON st.tbSupportTeam_ID = c.tbSupportTeam_ID"
                                    + " LEFT JOIN tbUser u ON u.tbUser_ID = c.tbUser_ID LEFT JOIN tbUser o ON o.tbUser_ID = c.tbOwnerUser_ID";

        public Problem LoadById(long _id)
        {
            return LoadById<Problem>(_id);
        }

        public Problem LoadByBoId(string _boSupportCaseId)
        {
            // Only rows with discriminator 'P' match, so a case of another kind with the same
            // business id is not returned.
            return LoadSingle<Problem>("SELECT * FROM tbSupportCase WHERE boSupportCaseId = @p0 AND discriminator = 'P'", _boSupportCaseId);
        }

        public void Save(Problem _problem)
        {
            SaveObject(_problem);
        }

        /// <summary>
        /// Counts the problems linked to the case (in either direction) that are neither closed
        /// (3) nor deleted (5).
        /// </summary>
        public int LoadNumberOfUnclosedProblemsByCase(Case _case)
        {
            // The relation table can link two cases either way round, so the join accepts the
            // problem on either side of a row whose other side is the case. COUNT(DISTINCT ...)
            // stops a problem linked in both directions, or by several rows, from being counted
            // twice.
            return Convert.ToInt32(Scalar("SELECT COUNT(DISTINCT p.tbSupportCase_ID) FROM tbSupportCase p JOIN tbSupportCaseRelation r"
                                          + " ON (r.tbSupportCase_ID = p.tbSupportCase_ID AND r.tbRelatedSupportCase_ID = @p0)"
                                          + " OR (r.tbRelatedSupportCase_ID = p.tbSupportCase_ID AND r.tbSupportCase_ID = @p0)"
                                          + " WHERE p.discriminator = 'P' AND p.caseStatus <> 3 AND p.caseStatus <> 5", _case));
        }

        public int LoadNumberOfAssignedProblems(User _user, Mandator _mandator)
        {
            // The inner join to the category ties the count to the mandator, so problems without a
            // category are not counted. Only the assignee column tbUser_ID is checked, not the
            // owner.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbSupportCase c JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID"
                                          + " WHERE c.discriminator = 'P' AND c.tbUser_ID = @p0 AND sc.tbMandator_ID = @p1", _user, _mandator));
        }

        /// <summary>
        /// True when the problem has configuration items and one of its case types is marked for
        /// 8D reports (the case type template of the same business id).
        /// </summary>
        public bool DoesProblemContainEightDReportRelevantConfigurationItems(Problem _problem)
        {
            // Both EXISTS tests use @p0, the problem, and the result is false if either one fails.
            // Case type and template are matched on business id (boCaseTypeId against
            // boCaseTypeTemplateId), not on a key.
            return Convert.ToBoolean(Scalar("SELECT EXISTS (SELECT 1 FROM tbSupportCaseConfigurationItem WHERE tbSupportCase_ID = @p0)"
                                            + " AND EXISTS (SELECT 1 FROM tbSupportCaseAndCaseType r JOIN tbCaseType t ON t.tbCaseType_ID = r.tbCaseType_ID"
                                            + " JOIN tbCaseTypeTemplate tt ON tt.boCaseTypeTemplateId = t.boCaseTypeId WHERE r.tbSupportCase_ID = @p0 AND tt.eightDReport = true)", _problem));
        }

        /// <summary>
        /// The problems of the categories and mandator created in the period; private ones only
        /// when asked for.
        /// </summary>
        public DataTable GetRawDataExport(SupportCategory _supportCategory, IList _currentAndSubCategoryIdList, bool _includePrivateProblems, DateTime _startDate, DateTime _endDate,
                                          string _sortColumn, string _sortDirection, bool _prepareForGUI, Mandator _mandator)
        {
            // Scope receives the category id list, the mandator and the private flag, and Period
            // bounds c.dateCreated by the two dates.
            CaseQueryFilter filter = new CaseQueryFilter().Add("c.discriminator = 'P'").Scope(_currentAndSubCategoryIdList, _mandator, _includePrivateProblems)
                                                          .Period("c.dateCreated", _startDate, _endDate);
            // Sorted gets the column and direction from the caller, with dateCreated as fallback.
            // It gets 0 where the search passes its row limit.
            return Query(filter.Sorted(LIST + filter.Where, _sortColumn, _sortDirection, "dateCreated", 0), filter.Values);
        }

        public IList LoadAssignedProblemsOfLoggedOutUsers(List<long> _loggedInUserIds)
        {
            // The cast hands the whole array to @p0 as one value. With an empty id list, ANY over
            // an empty array is false, so NOT (...) is true and every assigned problem is
            // returned.
            return LoadCollection<Problem>("SELECT * FROM tbSupportCase WHERE discriminator = 'P' AND tbUser_ID IS NOT NULL AND NOT (tbUser_ID = ANY(@p0))", (object)_loggedInUserIds.ToArray());
        }

        /// <summary>
        /// The cases that match the filters, at most _selectTop of them: business id, status (-1
        /// does not limit), discriminator, categories, teams of the session user (cases of no team
        /// too), assigned to, last edited by (a history entry) or owned by the filter's user,
        /// private ones only when asked for, closed (3) and deleted (5) ones hidden when asked for,
        /// assigned ones only when asked for, escalated ones always when asked for, the names of
        /// assignee and owner, a keyword in title and description (and solutions, notes, private
        /// notes when asked for), an external ticket number, and a configuration item (itself, its
        /// name or its business id). The custom attribute and additional criteria do not limit.
        /// </summary>
        public DataTable SearchProblemsWithFilters(SupportCaseSearchParams _filters, int _selectTop)
        {
            // The conditions are AND-ed. Most are added only when their field is set, but the
            // private, closed and assigned rules below apply on their flags alone.
            CaseQueryFilter filter = new CaseQueryFilter();
            if (!string.IsNullOrEmpty(_filters.BOCaseId)) filter.Add("c.boSupportCaseId = " + filter.P(_filters.BOCaseId.Trim()));
            if (_filters.Status != -1) filter.Add("c.caseStatus = " + filter.P(_filters.Status));
            if (!string.IsNullOrEmpty(_filters.Discriminator)) filter.Add("c.discriminator = " + filter.P(_filters.Discriminator));
            if (_filters.SupportCategoryList != null) filter.Add("c.tbSupportCategory_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_filters.SupportCategoryList)) + ")");
            if (_filters.SupportTeamsOfSessionUser != null)
            {
                // Cases without a team pass whatever the session user's teams are.
                filter.Add("(c.tbSupportTeam_ID IS NULL OR c.tbSupportTeam_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_filters.SupportTeamsOfSessionUser)) + "))");
            }
            // The three "only" flags all compare with _filters.User. If they are set together, the
            // same user must be assignee, history editor and owner.
            if (_filters.IncludeOnlyAssignedProblems) filter.Add("c.tbUser_ID = " + filter.P(_filters.User));
            if (_filters.IncludeOnlyEditedProblems)
            {
                // Any history entry by the user is enough, whatever kind of entry it is.
                filter.Add("EXISTS (SELECT 1 FROM tbCaseHistoryEntry h WHERE h.tbSupportCase_ID = c.tbSupportCase_ID AND h.tbUser_ID = " + filter.P(_filters.User) + ")");
            }
            if (_filters.IncludeOnlyOwnedByProblems) filter.Add("c.tbOwnerUser_ID = " + filter.P(_filters.User));
            if (!_filters.IncludePrivateProblems) filter.Add("c.isPrivate = false");

            // shown collects the visibility rules that escalated cases may bypass.
            List<string> shown = new List<string>();
            if (_filters.HideClosed) shown.Add("c.caseStatus <> 3 AND c.caseStatus <> 5");
            // This is skipped when IncludeOnlyAssignedProblems is set, since tbUser_ID IS NULL
            // would contradict the assignee condition above and match nothing.
            if (!_filters.IncludeAssignedProblems && !_filters.IncludeOnlyAssignedProblems) shown.Add("c.tbUser_ID IS NULL");
            if (shown.Count > 0)
            {
                string condition = "(" + string.Join(" AND ", shown.ToArray()) + ")";
                // Example: HideClosed set, assigned ones not wanted and escalated always wanted
                // give ((c.caseStatus <> 3 AND c.caseStatus <> 5 AND c.tbUser_ID IS NULL) OR
                // c.escalationLevel > 0). A closed escalated case then still shows, though every
                // other filter still applies to it.
                filter.Add(_filters.IncludeEscalatedProblemsAlways ? "(" + condition + " OR c.escalationLevel > 0)" : condition);
            }

            if (!string.IsNullOrEmpty(_filters.AssignedToUserFreeTextFilter)) filter.Add(UserNameLike("c.tbUser_ID", filter, _filters.AssignedToUserFreeTextFilter));
            if (!string.IsNullOrEmpty(_filters.OwnerUserFreeTextFilter)) filter.Add(UserNameLike("c.tbOwnerUser_ID", filter, _filters.OwnerUserFreeTextFilter));
            if (!string.IsNullOrEmpty(_filters.KeyWord))
            {
                // One parameter serves every ILIKE of the keyword clause. ILIKE ignores case, and
                // a % or _ typed into the keyword acts as a wildcard.
                string pattern = filter.P("%" + _filters.KeyWord.Trim() + "%");
                string keyword = "c.problemTitle ILIKE " + pattern + " OR c.problemDescription ILIKE " + pattern;
                if (_filters.KeywordSearchInSolutions)
                {
                    keyword += " OR EXISTS (SELECT 1 FROM tbCaseSolution s WHERE s.tbSupportCase_ID = c.tbSupportCase_ID AND s.solutionText ILIKE " + pattern + ")";
                }
                if (_filters.KeywordSearchInComments || _filters.KeywordSearchInPrivateComments)
                {
                    // Either comment flag searches notes. Without the private flag only notes with
                    // isPrivate = false count; with it, all notes do.
                    keyword += " OR EXISTS (SELECT 1 FROM tbCaseNote n WHERE n.tbSupportCase_ID = c.tbSupportCase_ID AND n.noteText ILIKE " + pattern
                               + (_filters.KeywordSearchInPrivateComments ? string.Empty : " AND n.isPrivate = false") + ")";
                }
                // The OR list is wrapped in parentheses so that it binds as one condition next to
                // the AND-ed others.
                filter.Add("(" + keyword + ")");
            }
            if (!string.IsNullOrEmpty(_filters.ExternalTicketNumber))
            {
                string ticket = filter.P(_filters.ExternalTicketNumber.Trim());
                // The number may sit in either external ticket column, and one parameter feeds
                // both.
                filter.Add("(c.externalTicketId = " + ticket + " OR c.externalTicketId2 = " + ticket + ")");
            }
            // Each configuration item criterion is its own EXISTS. All of them must hold, but
            // different items of the case may meet them.
            if (_filters.ConfigurationItem != null) filter.Add(ConfigurationItemExists("ci.tbConfigurationItem_ID = " + filter.P(_filters.ConfigurationItem)));
            if (!string.IsNullOrEmpty(_filters.SupportCaseConfigurationItemName))
            {
                filter.Add(ConfigurationItemExists("ci.name ILIKE " + filter.P("%" + _filters.SupportCaseConfigurationItemName.Trim() + "%")));
            }
            if (!string.IsNullOrEmpty(_filters.SupportCaseConfigurationItemBOId))
            {
                filter.Add(ConfigurationItemExists("ci.boConfigurationItemId = " + filter.P(_filters.SupportCaseConfigurationItemBOId.Trim())));
            }
            return Query(filter.Sorted(LIST + filter.Where, _filters.SortColumn, _filters.SortOrder, "dateCreated", _selectTop), filter.Values);
        }

        /// <summary>
        /// Matches the text anywhere in login, first or last name, through a separate tbUser alias
        /// fu that does not clash with u and o in LIST. Example: text ' mey ' becomes the pattern
        /// '%mey%'.
        /// </summary>
        private static string UserNameLike(string _userColumn, CaseQueryFilter _filter, string _text)
        {
            string pattern = _filter.P("%" + _text.Trim() + "%");
            return "EXISTS (SELECT 1 FROM tbUser fu WHERE fu.tbUser_ID = " + _userColumn + " AND (fu.loginName ILIKE " + pattern + " OR fu.firstName ILIKE " + pattern
                   + " OR fu.lastName ILIKE " + pattern + "))";
        }

        private static string ConfigurationItemExists(string _condition)
        {
            // The caller's condition must refer to the configuration item as ci. The subquery is
            // tied to the outer case through c.
            return "EXISTS (SELECT 1 FROM tbSupportCaseConfigurationItem x JOIN tbConfigurationItem ci ON ci.tbConfigurationItem_ID = x.tbConfigurationItem_ID"
                   + " WHERE x.tbSupportCase_ID = c.tbSupportCase_ID AND " + _condition + ")";
        }

        public IList LoadProblemsByAssignedUser(User _user)
        {
            // Ordered by key, so repeated calls list the problems in the same order.
            return LoadCollection<Problem>("SELECT * FROM tbSupportCase WHERE discriminator = 'P' AND tbUser_ID = @p0 ORDER BY tbSupportCase_ID", _user);
        }
    }
}
