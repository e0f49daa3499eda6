/*
 * Reads, counts and updates support cases for searches, reports, escalation runs and scheduled
 * jobs. Simple lookups use the AbstractDAO helpers directly. Composite queries build a
 * CaseQueryFilter, append its Where to a SELECT over the case (c) joined to its category (sc), and
 * pass filter.Values so that each placeholder handed out by P gets its value. The escalation
 * methods come in Load/Update pairs that build the same filter. Discriminator 'I' marks incidents
 * and 'P' problems; status 3 and 4 are closed or invoiced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Cases in tbSupportCase. An unset date is stored as DateTime.MinValue, so "set" means later
    /// than that day. Escalation takes only open incidents (status -1 or 0) of categories with
    /// escalation on; thresholds are minutes from dateEscalationStart, or, with working times, the
    /// escalation dates worked out when the case was saved.
    /// </summary>
    public class CaseDAO : AbstractDAO, ICaseDAO
    {
        /// <summary>
        /// This is an inner join, so a case whose category row is missing is left out of every
        /// query built on this text.
        /// </summary>
        private const string Cases = " FROM tbSupportCase c JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID";

        /// <summary>
        /// The raw exports share this select: every case column plus the names of the customer
        /// (cu), the assigned user (u), the priority and the support level. The LEFT JOINs keep
        /// cases where these are unset. GetRawDataExportCaseWithSolution rewrites the opening
        /// "SELECT c.*,", so that text must stay.
        /// </summary>
        private const string Export = "SELECT c.*, sc.boSupportCategoryId, cu.loginName AS customerLoginName, cu.firstName AS customerFirstName, cu.lastName AS customerLastName,"
                                      + " u.loginName AS userLoginName, u.firstName AS userFirstName, u.lastName AS userLastName, p.boPriorityId, sl.name AS supportLevelName"
                                      + Cases + " LEFT JOIN tbUser cu ON cu.tbUser_ID = c.tbCustomer_ID LEFT JOIN tbUser u ON u.tbUser_ID = c.tbUser_ID"
                                      + " LEFT JOIN tbPriority p ON p.tbPriority_ID = c.tbPriority_ID LEFT JOIN tbSupportLevel sl ON sl.tbSupportLevel_ID = c.tbSupportLevel_ID";

        /// <summary>
        /// The comparison is strict and made against the day after DateTime.MinValue, so any time
        /// on 0001-01-01 counts as unset. Example: IsSet("c.dateClosed") gives "(c.dateClosed &gt;
        /// TIMESTAMP '0001-01-02')".
        /// </summary>
        private static string IsSet(string _column)
        {
            return "(" + _column + " > TIMESTAMP '0001-01-02')";
        }

        /// <summary>
        /// NULL also counts as unset here, while IsSet never matches NULL because its comparison
        /// yields NULL.
        /// </summary>
        private static string IsUnset(string _column)
        {
            return "(" + _column + " IS NULL OR " + _column + " < TIMESTAMP '0001-01-02')";
        }

        /// <summary>
        /// Either side of a link in tbSupportCaseRelation (alias r) is the case with id parameter
        /// _case and the other side is c.
        /// </summary>
        private static string Related(string _case)
        {
            // The argument is placeholder text, either from filter.P or the literal "@p0", and it
            // is pasted into the SQL. Example: with a link row (5, 9), case 5 finds c = 9 and case
            // 9 finds c = 5.
            return "EXISTS (SELECT 1 FROM tbSupportCaseRelation r WHERE (r.tbSupportCase_ID = " + _case + " AND r.tbRelatedSupportCase_ID = c.tbSupportCase_ID)"
                   + " OR (r.tbRelatedSupportCase_ID = " + _case + " AND r.tbSupportCase_ID = c.tbSupportCase_ID))";
        }

        public Case LoadById(long _id)
        {
            return LoadById<Case>(_id);
        }

        public Case LoadByBoId(string _boSupportCaseId)
        {
            // This lookup and the other LoadSingle lookups below throw
            // EmptyResultDataAccessException on no match and
            // IncorrectResultSizeDataAccessException on several.
            return LoadSingle<Case>("SELECT * FROM tbSupportCase WHERE boSupportCaseId = @p0", _boSupportCaseId);
        }

        public Case LoadByPollIdentificationParameter(string _pollIdentificationParameter)
        {
            return LoadSingle<Case>("SELECT * FROM tbSupportCase WHERE pollIdentificationParameter = @p0", _pollIdentificationParameter);
        }

        public Case LoadBySecretKey(string _secretKey)
        {
            return LoadSingle<Case>("SELECT * FROM tbSupportCase WHERE secretKey = @p0", _secretKey);
        }

        public int LoadCategoryCasesCount(SupportCategory _category)
        {
            // Counts every case of the category, of any type and status. Convert.ToInt32 throws
            // OverflowException if the count exceeds int.MaxValue.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbSupportCase WHERE tbSupportCategory_ID = @p0", _category));
        }

        /// <summary>
        /// Incidents of the user in the mandator's categories that are not closed or invoiced.
        /// </summary>
        public int LoadNumberOfAssignedIncidents(User _assignedUser, Mandator _mandator, bool _countMessageCustomerOnly)
        {
            // Cases supplies the join to sc that the mandator test needs. When @p2 is false the
            // last clause holds for every row; when it is true, only cases with messageCustomer
            // set count.
            return Convert.ToInt32(Scalar("SELECT COUNT(*)" + Cases + " WHERE c.tbUser_ID = @p0 AND sc.tbMandator_ID = @p1 AND c.discriminator = 'I'"
                                          + " AND c.caseStatus NOT IN (3, 4) AND (@p2 = false OR c.messageCustomer = true)", _assignedUser, _mandator, _countMessageCustomerOnly));
        }

        public int LoadNumberOfExistingRelations(Case _case1, Case _case2)
        {
            // Both directions are checked, so a link stored as (2, 1) also counts for (1, 2).
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbSupportCaseRelation WHERE (tbSupportCase_ID = @p0 AND tbRelatedSupportCase_ID = @p1)"
                                          + " OR (tbSupportCase_ID = @p1 AND tbRelatedSupportCase_ID = @p0)", _case1, _case2));
        }

        public void Save(Case _case)
        {
            SaveObject(_case);
        }

        public void AddCaseRelation(Case _case, Case _relatedCase, int _caseRelation)
        {
            // Stores one row in the caller's order. Counting, deleting and Related treat both
            // orders alike.
            Execute("INSERT INTO tbSupportCaseRelation (tbSupportCase_ID, tbRelatedSupportCase_ID, caseRelation) VALUES (@p0, @p1, @p2)", _case, _relatedCase, _caseRelation);
        }

        public void DeleteCaseRelation(Case _case, Case _relatedCase)
        {
            // Removes the link in whichever order it was stored, and in both orders if both exist.
            Execute("DELETE FROM tbSupportCaseRelation WHERE (tbSupportCase_ID = @p0 AND tbRelatedSupportCase_ID = @p1)"
                    + " OR (tbSupportCase_ID = @p1 AND tbRelatedSupportCase_ID = @p0)", _case, _relatedCase);
        }

        /// <summary>
        /// Rows carry the case's columns, tbSupportCaseID (its id again) and the names of customer,
        /// user, category, priority and level. A status of -1 and a level of 0 do not filter.
        /// </summary>
        public DataTable SearchSupportCasesWithFilters(User _sessionUser, IList _supportTeamsOfSessionUser, Case _duplicateCase, SupportCategory _currentSupportCategory,
                                                       IList _currentAndSubCategoryIdList, Customer _customer, bool _includeCasesOfCustomer, bool _includeCasesOfBusinessAssociate,
                                                       bool _includeCasesOfCustomerDelivery, bool _includeCasesEditedBySessionUser, bool _includeOnlyCasesAssignedToSessionUser,
                                                       bool _includePrivateCases, bool _hideClosedCases, bool _includeMessageCustomer, bool _includeEscalatedCasesAlways,
                                                       bool _includeAssignedCases, int _caseStatus, int _caseLevel, string _boCaseId, string _caseDiscriminator,
                                                       string _assignedToUserFreeTextFilter, string _customerFreeTextFilter, string _keyword, bool _enableSearchOnSolutions,
                                                       bool _enableSearchOnComments, bool _enableSearchOnPrivateComments, bool _extendedCustomerSearch,
                                                       Hashtable _additionalCriteria, string _sortColumn, string _sortOrder, int _selectTop)
        {
            // Scope gets the category id list, no mandator and the private flag. A given list
            // takes precedence: _currentSupportCategory filters only when the list is null.
            CaseQueryFilter filter = new CaseQueryFilter().Scope(_currentAndSubCategoryIdList, null, _includePrivateCases);
            if (_currentAndSubCategoryIdList == null && _currentSupportCategory != null) filter.Add("c.tbSupportCategory_ID = " + filter.P(_currentSupportCategory));
            if (_duplicateCase != null) filter.Add(Related(filter.P(_duplicateCase)));
            if (_customer != null)
            {
                // One placeholder for the customer is reused in every OR branch. Example: with
                // only _includeCasesOfBusinessAssociate set, the condition is
                // "(c.tbCustomerAssociate_ID = <p>)"; with no flag set, the customer column is
                // used.
                string customer = filter.P(_customer);
                List<string> columns = new List<string>();
                if (_includeCasesOfCustomer) columns.Add("c.tbCustomer_ID = " + customer);
                if (_includeCasesOfBusinessAssociate) columns.Add("c.tbCustomerAssociate_ID = " + customer);
                if (_includeCasesOfCustomerDelivery) columns.Add("c.tbCustomerDelivery_ID = " + customer);
                if (columns.Count == 0) columns.Add("c.tbCustomer_ID = " + customer);
                filter.Add("(" + string.Join(" OR ", columns.ToArray()) + ")");
            }

            // The user and team limits do not hold for escalated cases when those are always wanted.
            List<string> workLimits = new List<string>();
            if (_sessionUser != null && _includeCasesEditedBySessionUser)
            {
                workLimits.Add("EXISTS (SELECT 1 FROM tbCaseHistoryEntry h WHERE h.tbSupportCase_ID = c.tbSupportCase_ID AND h.tbUser_ID = " + filter.P(_sessionUser) + ")");
            }
            if (_sessionUser != null && _includeOnlyCasesAssignedToSessionUser) workLimits.Add("c.tbUser_ID = " + filter.P(_sessionUser));
            if (_supportTeamsOfSessionUser != null)
            {
                // A case without a team passes. An empty team list leaves only such cases. The ids
                // are bound as one array value for ANY.
                workLimits.Add("(c.tbSupportTeam_ID IS NULL OR c.tbSupportTeam_ID = ANY(" + filter.P(CaseQueryFilter.Ids(_supportTeamsOfSessionUser)) + "))");
            }
            // Without _includeAssignedCases, only unassigned cases pass the limits.
            if (!_includeAssignedCases) workLimits.Add("c.tbUser_ID IS NULL");
            if (workLimits.Count > 0)
            {
                // The limits are joined with AND, and the escalation OR is placed inside the same
                // parentheses. AND binds tighter, so "(A AND B OR c.escalationLevel > 0)" reads as
                // both limits held, or the case is escalated.
                filter.Add("(" + string.Join(" AND ", workLimits.ToArray()) + (_includeEscalatedCasesAlways ? " OR c.escalationLevel > 0)" : ")"));
            }

            if (_hideClosedCases) filter.Add("c.caseStatus NOT IN (3, 4)");
            if (_includeMessageCustomer) filter.Add("c.messageCustomer = true");
            if (_caseStatus != -1) filter.Add("c.caseStatus = " + filter.P(_caseStatus));
            if (_caseLevel != 0) filter.Add("sl.level = " + filter.P(_caseLevel));
            // The text is wrapped in % and compared with ILIKE, so it matches any substring,
            // ignoring case; a % or _ inside the text acts as a wildcard.
            if (!string.IsNullOrEmpty(_boCaseId)) filter.Add("c.boSupportCaseId ILIKE " + filter.P("%" + _boCaseId + "%"));
            if (!string.IsNullOrEmpty(_caseDiscriminator)) filter.Add("c.discriminator = " + filter.P(_caseDiscriminator));
            if (!string.IsNullOrEmpty(_assignedToUserFreeTextFilter))
            {
                string text = filter.P("%" + _assignedToUserFreeTextFilter + "%");
                // One placeholder serves all three name columns. The aliases u, cu, co and sl used
                // by these conditions are joined only by the SELECT built below.
                filter.Add("(u.loginName ILIKE " + text + " OR u.firstName ILIKE " + text + " OR u.lastName ILIKE " + text + ")");
            }
            if (!string.IsNullOrEmpty(_customerFreeTextFilter))
            {
                string text = filter.P("%" + _customerFreeTextFilter + "%");
                filter.Add("(cu.loginName ILIKE " + text + " OR cu.firstName ILIKE " + text + " OR cu.lastName ILIKE " + text + " OR cu.email ILIKE " + text
                           + (_extendedCustomerSearch ? " OR co.companyName ILIKE " + text + ")" : ")"));
            }
            if (!string.IsNullOrEmpty(_keyword))
            {
                string text = filter.P("%" + _keyword + "%");
                // Without the two search flags, only the title and the description are searched.
                string keyword = "c.problemTitle ILIKE " + text + " OR c.problemDescription ILIKE " + text;
                if (_enableSearchOnSolutions) keyword += " OR EXISTS (SELECT 1 FROM tbCaseSolution s WHERE s.tbSupportCase_ID = c.tbSupportCase_ID AND s.solutionText ILIKE " + text + ")";
                if (_enableSearchOnComments)
                {
                    // Private notes are searched only when comments are searched at all; otherwise
                    // the note subquery also requires n.isPrivate = false.
                    keyword += " OR EXISTS (SELECT 1 FROM tbCaseNote n WHERE n.tbSupportCase_ID = c.tbSupportCase_ID AND n.noteText ILIKE " + text
                               + (_enableSearchOnPrivateComments ? ")" : " AND n.isPrivate = false)");
                }
                filter.Add("(" + keyword + ")");
            }
            if (_additionalCriteria != null)
            {
                foreach (DictionaryEntry criterion in _additionalCriteria)
                {
                    // Keys are column names of the case; anything else is left out.
                    string column = Convert.ToString(criterion.Key);
                    // Any criterion value, including null, is bound as a parameter, and each kept
                    // key adds an equality test.
                    if (CaseQueryFilter.IsColumn(column)) filter.Add("c." + column + " = " + filter.P(criterion.Value));
                }
            }

            // The id is selected again as tbSupportCaseID. The LEFT JOINs keep cases without a
            // customer, company, user, priority or level, with those columns null.
            string sql = "SELECT c.*, c.tbSupportCase_ID AS tbSupportCaseID, sc.boSupportCategoryId, cu.loginName AS customerLoginName, cu.firstName AS customerFirstName,"
                         + " cu.lastName AS customerLastName, co.companyName, u.loginName AS userLoginName, u.firstName AS userFirstName, u.lastName AS userLastName,"
                         + " p.boPriorityId, sl.name AS supportLevelName, sl.level AS supportLevel" + Cases
                         + " LEFT JOIN tbUser cu ON cu.tbUser_ID = c.tbCustomer_ID LEFT JOIN tbCompany co ON co.tbCompany_ID = cu.tbCompany_ID"
                         + " LEFT JOIN tbUser u ON u.tbUser_ID = c.tbUser_ID LEFT JOIN tbPriority p ON p.tbPriority_ID = c.tbPriority_ID"
                         + " LEFT JOIN tbSupportLevel sl ON sl.tbSupportLevel_ID = c.tbSupportLevel_ID" + filter.Where;
            // An empty sort column becomes "dateCreated DESC", so by default the newest cases come
            // first. _selectTop is passed on to Sorted.
            return Query(filter.Sorted(sql, string.IsNullOrEmpty(_sortColumn) ? "dateCreated DESC" : _sortColumn, _sortOrder, "dateCreated", _selectTop), filter.Values);
        }

        public void UpdateCaseCategory(SupportCategory _sourceCategory, SupportCategory _targetCategory)
        {
            // Moves every case of the source category, whatever its status. @p1 appears before @p0
            // in the text, which is fine because the parameters are added under their names.
            Execute("UPDATE tbSupportCase SET tbSupportCategory_ID = @p1 WHERE tbSupportCategory_ID = @p0", _sourceCategory, _targetCategory);
        }

        /// <summary>
        /// Incidents linked to the problem that are still worked on (status -1, 0 or 5).
        /// </summary>
        public int GetRelatedCasesBeeingEditedCount(Problem _problem)
        {
            // Related gets the literal "@p0", which is bound to the problem's id.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbSupportCase c WHERE c.discriminator = 'I' AND c.caseStatus IN (-1, 0, 5) AND " + Related("@p0"), _problem));
        }

        /// <summary>
        /// The user's incidents that are not closed or invoiced.
        /// </summary>
        public IList LoadCasesByAssignedUser(User _user)
        {
            // Ordered by id, so repeated calls return the cases in the same order.
            return LoadCollection<Case>("SELECT * FROM tbSupportCase WHERE tbUser_ID = @p0 AND discriminator = 'I' AND caseStatus NOT IN (3, 4) ORDER BY tbSupportCase_ID", _user);
        }

        public IList LoadAssociatedIncidentsByProblem(Problem _problem)
        {
            // EXISTS returns each incident once, even when it is linked to the problem in both
            // directions.
            return LoadCollection<Case>("SELECT c.* FROM tbSupportCase c WHERE c.discriminator = 'I' AND " + Related("@p0") + " ORDER BY c.tbSupportCase_ID", _problem);
        }

        #region Escalation Related

        /// <summary>
        /// Open incidents of categories with escalation on whose deadline (the escalation date
        /// column, or the start plus the priority's threshold column) has passed; with the
        /// response time, only those without a first response.
        /// </summary>
        private static CaseQueryFilter Escalation(bool _considerResponseTime, bool _considerWorkingTimes, string _dateColumn, string _thresholdColumn)
        {
            // Starts from the shared incident, status and category conditions, and adds the
            // deadline test.
            CaseQueryFilter filter = Escalation(_considerResponseTime);
            // The current UTC time from the application is bound once, so stored dates are
            // compared against that moment and not against the database clock.
            string now = filter.P(DateTime.UtcNow);
            // With working times, the stored escalation date decides. Otherwise the threshold is
            // in minutes: a start of 10:00 with a threshold of 30 qualifies from 10:30, and a
            // threshold of 0 or less never qualifies.
            if (_considerWorkingTimes) filter.Add(IsSet("c." + _dateColumn)).Add("c." + _dateColumn + " <= " + now);
            else filter.Add("p." + _thresholdColumn + " > 0").Add("c.dateEscalationStart + p." + _thresholdColumn + " * INTERVAL '1 minute' <= " + now);
            return filter;
        }

        private static CaseQueryFilter Escalation(bool _considerResponseTime)
        {
            CaseQueryFilter filter = new CaseQueryFilter().Add("c.discriminator = 'I'").Add("c.caseStatus IN (-1, 0)").Add("sc.enableEscalation = true");
            // When the response time is considered, a case that already has a first response drops
            // out.
            return _considerResponseTime ? filter.Add(IsUnset("c.dateFirstResponse")) : filter;
        }

        /// <summary>
        /// The priority join is inner, so a case without a priority never escalates.
        /// </summary>
        private const string EscalationCases = " FROM tbSupportCase c JOIN tbSupportCategory sc ON sc.tbSupportCategory_ID = c.tbSupportCategory_ID"
                                               + " JOIN tbPriority p ON p.tbPriority_ID = c.tbPriority_ID";

        private IList LoadEscalated(CaseQueryFilter _filter)
        {
            // Returns each qualifying case once, ordered by id.
            return LoadCollection<Case>("SELECT c.*" + EscalationCases + _filter.Where + " ORDER BY c.tbSupportCase_ID", _filter.Values);
        }

        /// <summary>
        /// The assignments are given as SQL, their values are added to the filter's.
        /// </summary>
        private void UpdateEscalated(CaseQueryFilter _filter, string _assignments)
        {
            // The subquery repeats the load's joins and conditions, so the update touches the rows
            // the same filter selects at that moment. Each public call builds its filter with its
            // own current time, so a Load and the following Update compare against slightly
            // different moments.
            Execute("UPDATE tbSupportCase SET " + _assignments + " WHERE tbSupportCase_ID IN (SELECT c.tbSupportCase_ID" + EscalationCases + _filter.Where + ")", _filter.Values);
        }

        private static CaseQueryFilter Level1(bool _considerResponseTime, bool _considerWorkingTimes)
        {
            // escalationLevel < 1 keeps a case from being picked again once the update has set it
            // to 1.
            return Escalation(_considerResponseTime, _considerWorkingTimes, "dateEscalationLevel1", "escalationLevel1Threshold").Add("c.escalationLevel < 1");
        }

        private static CaseQueryFilter Level2(bool _considerResponseTime, bool _considerWorkingTimes)
        {
            // < 2 also takes cases still at level 0, so a case past both deadlines goes straight
            // to level 2.
            return Escalation(_considerResponseTime, _considerWorkingTimes, "dateEscalationLevel2", "escalationLevel2Threshold").Add("c.escalationLevel < 2");
        }

        /// <summary>
        /// Incidents at level 2 whose last level 2 mail is older than the priority's mail
        /// threshold.
        /// </summary>
        private static CaseQueryFilter RepeatedLevel2Mail(bool _considerResponseTime)
        {
            CaseQueryFilter filter = Escalation(_considerResponseTime).Add("c.escalationLevel = 2").Add("p.escalationLevel2ThresholdMail > 0");
            // Example: the last level 2 mail at 08:00 with a mail threshold of 60 is due again at
            // 09:00. The update then stamps the current time, which moves the next due time 60
            // minutes on.
            return filter.Add("c.dateEscalationLevel2Mail + p.escalationLevel2ThresholdMail * INTERVAL '1 minute' <= " + filter.P(DateTime.UtcNow));
        }

        private static CaseQueryFilter Overdue(bool _considerResponseTime, bool _considerWorkingTimes)
        {
            // isOverdue = false keeps a case that is already flagged from being picked again.
            return Escalation(_considerResponseTime, _considerWorkingTimes, "dateEscalationOverdue", "overdueThreshold").Add("c.isOverdue = false");
        }

        public IList LoadCasesMeetingRequirementsForLevel1Escalation(bool _considerResponseTime, bool _considerWorkingTimes)
        {
            return LoadEscalated(Level1(_considerResponseTime, _considerWorkingTimes));
        }

        public void UpdateCasesMeetingRequirementsForLevel1Escalation(bool _considerResponseTime, bool _considerWorkingTimes)
        {
            // Run after a load with the same arguments, this moves the loaded cases to level 1, so
            // the next run skips them.
            UpdateEscalated(Level1(_considerResponseTime, _considerWorkingTimes), "escalationLevel = 1");
        }

        public IList LoadCasesMeetingRequirementsForLevel2Escalation(bool _considerResponseTime, bool _considerWorkingTimes)
        {
            return LoadEscalated(Level2(_considerResponseTime, _considerWorkingTimes));
        }

        public void UpdateCasesMeetingRequirementsForLevel2Escalation(bool _considerResponseTime, bool _considerWorkingTimes)
        {
            CaseQueryFilter filter = Level2(_considerResponseTime, _considerWorkingTimes);
            // P is called after the filter's conditions, so this time gets the next parameter
            // index; its earlier place in the SQL text is fine because the parameters are named.
            // Stamping dateEscalationLevel2Mail starts the clock that RepeatedLevel2Mail measures
            // from.
            UpdateEscalated(filter, "escalationLevel = 2, dateEscalationLevel2Mail = " + filter.P(DateTime.UtcNow));
        }

        public IList LoadCasesMeetingRequirementsForRepeatedLevel2EscalationMail(bool _considerResponseTime)
        {
            return LoadEscalated(RepeatedLevel2Mail(_considerResponseTime));
        }

        public void UpdateCasesMeetingRequirementsForRepeatedLevel2EscalationMail(bool _considerResponseTime)
        {
            CaseQueryFilter filter = RepeatedLevel2Mail(_considerResponseTime);
            // Only the mail date changes; the level stays at 2.
            UpdateEscalated(filter, "dateEscalationLevel2Mail = " + filter.P(DateTime.UtcNow));
        }

        public IList LoadCasesMeetingRequirementsForOverdueEscalation(bool _considerResponseTime, bool _considerWorkingTimes)
        {
            return LoadEscalated(Overdue(_considerResponseTime, _considerWorkingTimes));
        }

        public void UpdateCasesMeetingRequirementsForOverdueEscalation(bool _considerResponseTime, bool _considerWorkingTimes)
        {
            // Flags the cases, so the Overdue filter no longer matches them.
            UpdateEscalated(Overdue(_considerResponseTime, _considerWorkingTimes), "isOverdue = true");
        }

        #endregion Escalation Related

        /// <summary>
        /// Overdue open incidents per category: tbSupportCategory_ID, boSupportCategoryId,
        /// overdueCount.
        /// </summary>
        public DataTable GetOverdueSupportCaseCount(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, bool _showPrivate, Mandator _mandator)
        {
            // Scope gets the mandator here, and includes private cases only with _showPrivate.
            // Categories without overdue incidents do not appear in the result.
            CaseQueryFilter filter = new CaseQueryFilter().Scope(_currentAndSubCategoryIdList, _mandator, _showPrivate)
                .Add("c.discriminator = 'I'").Add("c.isOverdue = true").Add("c.caseStatus NOT IN (3, 4)");
            return Query("SELECT sc.tbSupportCategory_ID, sc.boSupportCategoryId, COUNT(*) AS overdueCount" + Cases + filter.Where
                         + " GROUP BY sc.tbSupportCategory_ID, sc.boSupportCategoryId ORDER BY sc.boSupportCategoryId", filter.Values);
        }

        /// <summary>
        /// The support level changes (history) of the incidents of the period.
        /// </summary>
        public DataTable GetRawDataExportSupportLevel(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, DateTime _startDate, DateTime _endDate,
                                                      string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator)
        {
            // Private cases are always included, and the period applies to the history entry's
            // date. Each level change is its own row, so a case can appear several times.
            CaseQueryFilter filter = new CaseQueryFilter().Scope(_currentAndSubCategoryIdList, _mandator, true).Period("h.dateCreated", _startDate, _endDate)
                .Add("c.discriminator = 'I'").Add("h.field = 'CaseHistory.Level'");
            string sql = "SELECT c.tbSupportCase_ID, c.boSupportCaseId, c.problemTitle, sc.boSupportCategoryId, h.dateCreated, h.changeTextFallback AS supportLevelName,"
                         + " u.loginName, u.firstName, u.lastName" + Cases + " JOIN tbCaseHistoryEntry h ON h.tbSupportCase_ID = c.tbSupportCase_ID"
                         + " LEFT JOIN tbUser u ON u.tbUser_ID = h.tbUser_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
        }

        /// <summary>
        /// The incidents created in the period, with the names of customer, user, category,
        /// priority and level; timeTrackingTotal only when asked for.
        /// </summary>
        public DataTable GetRawDataExport(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, bool _showPrivate, DateTime _startDate, DateTime _endDate,
                                          string _sortColumn, string _sortOrder, Hashtable _treeBranches, bool _prepareForGUI, Mandator _mandator, bool _includeTimeTrackingTotal)
        {
            CaseQueryFilter filter = ExportFilter(_currentAndSubCategoryIdList, _showPrivate, _startDate, _endDate, _mandator);
            DataTable table = Query(filter.Sorted(Export + filter.Where, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
            // timeTrackingTotal comes from c.*. DataTable.Columns.Remove throws ArgumentException
            // if the column is absent.
            if (!_includeTimeTrackingTotal) table.Columns.Remove("timeTrackingTotal");
            return table;
        }

        public DataTable GetRawDataExportCaseWithSolution(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, bool _showPrivate, DateTime _startDate,
                                                          DateTime _endDate, string _sortColumn, string _sortOrder, Hashtable _treeBranches, bool _prepareForGUI, Mandator _mandator)
        {
            CaseQueryFilter filter = ExportFilter(_currentAndSubCategoryIdList, _showPrivate, _startDate, _endDate, _mandator);
            // The Replace needs Export to start with "SELECT c.*,". A case with several solutions
            // gives one row per solution, and a case without one gives null solution columns.
            string sql = Export.Replace("SELECT c.*,", "SELECT c.*, s.solutionText, s.dateCreated AS dateSolutionCreated,")
                         + " LEFT JOIN tbCaseSolution s ON s.tbSupportCase_ID = c.tbSupportCase_ID" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortOrder, "dateCreated", 0), filter.Values);
        }

        private static CaseQueryFilter ExportFilter(IList _categories, bool _includePrivate, DateTime _startDate, DateTime _endDate, Mandator _mandator)
        {
            // Shared by the exports: incidents created in the period, within the category scope
            // and the mandator, including private cases only when asked.
            return new CaseQueryFilter().Scope(_categories, _mandator, _includePrivate).Period("c.dateCreated", _startDate, _endDate).Add("c.discriminator = 'I'");
        }

        /// <summary>
        /// The incidents of the period with a time (column reactionTime or solutionTime) measured,
        /// of the priority (the one the time was measured against) unless its id is 0 or less.
        /// </summary>
        private CaseQueryFilter TimeFilter(IList _categories, bool _includePrivate, long _tbPriorityId, DateTime _startDate, DateTime _endDate, Mandator _mandator,
                                           string _timeColumn, string _priorityColumn)
        {
            // >= 0 keeps the rows whose time was measured, including a time of 0.
            CaseQueryFilter filter = ExportFilter(_categories, _includePrivate, _startDate, _endDate, _mandator).Add("c." + _timeColumn + " >= 0");
            // The callers pass tbReactionTimePriority_ID for reaction times and tbPriority_ID for
            // solution times.
            if (_tbPriorityId > 0) filter.Add("c." + _priorityColumn + " = " + filter.P(_tbPriorityId));
            return filter;
        }

        public DataTable GetRawDataExportCasesWithReactionTime(IList _currentAndSubCategoryList, bool _icludePrivateCases, long _tbPriorityId, DateTime _startDate, DateTime _endDate,
                                                               string _sortColumn, string _sortDirection, Hashtable _treeBranches, Mandator _mandator)
        {
            CaseQueryFilter filter = TimeFilter(_currentAndSubCategoryList, _icludePrivateCases, _tbPriorityId, _startDate, _endDate, _mandator, "reactionTime", "tbReactionTimePriority_ID");
            return Query(filter.Sorted(Export + filter.Where, _sortColumn, _sortDirection, "dateCreated", 0), filter.Values);
        }

        public DataTable GetRawDataExportCasesWithSolutionTime(IList _currentAndSubCategoryList, bool _icludePrivateCases, long _tbPriorityId, DateTime _startDate, DateTime _endDate,
                                                               string _sortColumn, string _sortDirection, Hashtable _treeBranches, Mandator _mandator)
        {
            CaseQueryFilter filter = TimeFilter(_currentAndSubCategoryList, _icludePrivateCases, _tbPriorityId, _startDate, _endDate, _mandator, "solutionTime", "tbPriority_ID");
            return Query(filter.Sorted(Export + filter.Where, _sortColumn, _sortDirection, "dateCreated", 0), filter.Values);
        }

        /// <summary>
        /// The number of incidents (caseCount) per time slot of _scale minutes (timeSlot, its
        /// start).
        /// </summary>
        private DataTable Aggregated(CaseQueryFilter _filter, string _timeColumn, int _scale)
        {
            string scale = _filter.P(_scale);
            // The scale is bound once and used twice. With whole numbers the division truncates: a
            // time of 47 with a scale of 15 falls in slot 45, and times 0 to 14 fall in slot 0. A
            // scale of 0 makes the database fail on division by zero. GROUP BY 1 and ORDER BY 1
            // refer to timeSlot, and slots without cases are not listed.
            return Query("SELECT (c." + _timeColumn + " / " + scale + ") * " + scale + " AS timeSlot, COUNT(*) AS caseCount" + Cases + _filter.Where
                         + " GROUP BY 1 ORDER BY 1", _filter.Values);
        }

        public DataTable GetRawDataExportAggregatedCasesWithReactionTime(IList _currentAndSubCategoryList, bool _icludePrivateCases, long _tbPriorityId, DateTime _startDate,
                                                                         DateTime _endDate, int _scale, Mandator _mandator)
        {
            return Aggregated(TimeFilter(_currentAndSubCategoryList, _icludePrivateCases, _tbPriorityId, _startDate, _endDate, _mandator, "reactionTime", "tbReactionTimePriority_ID"),
                              "reactionTime", _scale);
        }

        public DataTable GetRawDataExportAggregatedCasesWithSolutionTime(IList _currentAndSubCategoryList, bool _icludePrivateCases, long _tbPriorityId, DateTime _startDate,
                                                                         DateTime _endDate, int _scale, Mandator _mandator)
        {
            return Aggregated(TimeFilter(_currentAndSubCategoryList, _icludePrivateCases, _tbPriorityId, _startDate, _endDate, _mandator, "solutionTime", "tbPriority_ID"),
                              "solutionTime", _scale);
        }

        /// <summary>
        /// Incidents closed (or invoiced since) in the period.
        /// </summary>
        private static CaseQueryFilter Closed(IList _categories, Mandator _mandator, DateTime _startDate, DateTime _endDate)
        {
            // Private cases are always counted, and the period is taken on dateClosed.
            return new CaseQueryFilter().Scope(_categories, _mandator, true).Period("c.dateClosed", _startDate, _endDate).Add("c.discriminator = 'I'").Add("c.caseStatus IN (3, 4)");
        }

        public int GetCountOfClosedCases(IList _currentAndSubCategoryList, Mandator _mandator, DateTime _startDate, DateTime _endDate)
        {
            CaseQueryFilter filter = Closed(_currentAndSubCategoryList, _mandator, _startDate, _endDate);
            // Applies the same joins and conditions as GetFirstLevelSolutionRateData, so the count
            // matches its row count.
            return Convert.ToInt32(Scalar("SELECT COUNT(*)" + Cases + filter.Where, filter.Values));
        }

        /// <summary>
        /// The incidents closed in the period; firstLevelSolved is false where the support level
        /// was changed.
        /// </summary>
        public DataTable GetFirstLevelSolutionRateData(IList _currentAndSubCategoryList, Mandator _mandator, DateTime _startDate, DateTime _endDate, Hashtable _treeBranches)
        {
            CaseQueryFilter filter = Closed(_currentAndSubCategoryList, _mandator, _startDate, _endDate);
            // NOT EXISTS yields one boolean per case, true when no level history entry exists.
            return Query("SELECT c.tbSupportCase_ID, c.boSupportCaseId, c.problemTitle, c.dateClosed, c.tbSupportCategory_ID, sc.boSupportCategoryId,"
                         + " NOT EXISTS (SELECT 1 FROM tbCaseHistoryEntry h WHERE h.tbSupportCase_ID = c.tbSupportCase_ID AND h.field = 'CaseHistory.Level') AS firstLevelSolved"
                         + Cases + filter.Where + " ORDER BY c.dateClosed", filter.Values);
        }

        /// <summary>
        /// Closed incidents with a poll to send whose closing is at least the delay ago.
        /// </summary>
        public IList LoadIncidentsMeetingRequirementsForSurvey(long _caseClosedMailDelayMinutes)
        {
            // Only status 3 counts here, not 4. A NULL or empty poll parameter fails the <> ''
            // test. Example: a case closed at 12:00 with a delay of 60 qualifies from 13:00.
            return LoadCollection<Case>("SELECT * FROM tbSupportCase WHERE discriminator = 'I' AND caseStatus = 3 AND pollIdentificationParameter <> '' AND pollMailSent = false"
                                        + " AND dateClosed + @p0 * INTERVAL '1 minute' <= @p1 ORDER BY tbSupportCase_ID", _caseClosedMailDelayMinutes, DateTime.UtcNow);
        }

        /// <summary>
        /// Incidents, not closed or invoiced, assigned to users not in the list.
        /// </summary>
        public IList LoadAssignedCasesOfLoggedOutUsers(List<long> _loggedInUserIds)
        {
            // The cast makes the long array the single value @p0 for ANY. An empty list makes ANY
            // false, so every assigned open incident is returned; a null list throws at ToArray
            // before any query runs.
            return LoadCollection<Case>("SELECT * FROM tbSupportCase WHERE discriminator = 'I' AND caseStatus NOT IN (3, 4) AND tbUser_ID IS NOT NULL"
                                        + " AND NOT (tbUser_ID = ANY(@p0)) ORDER BY tbSupportCase_ID", (object)_loggedInUserIds.ToArray());
        }

        /// <summary>
        /// The incidents changed since the last export; secretKeyURL is the URL followed by the
        /// case's secret key.
        /// </summary>
        public DataTable SearchCasesForCaseExportService(DateTime _lastExportDateTime, string _applicationURLForSecretKeyColumn)
        {
            // @p0 is the last export time and @p1 the URL, in argument order. The strict > leaves
            // out cases changed exactly at the last export time.
            return Query("SELECT c.*, @p1 || c.secretKey AS secretKeyURL FROM tbSupportCase c WHERE c.discriminator = 'I' AND c.dateLastChanged > @p0 ORDER BY c.dateLastChanged",
                         _lastExportDateTime, _applicationURLForSecretKeyColumn);
        }

        /// <summary>
        /// The incidents created from the start date of customers with the external company and
        /// contact number; an empty number does not filter.
        /// </summary>
        public IList LoadCasesForWebservice(string _companyNumber, string _contactNumber, DateTime _startDate)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            // The customer join is inner, so cases without a customer never appear. With a company
            // number given, customers without a company also drop out, because co's columns are
            // null.
            filter.Add("c.discriminator = 'I'").Add("c.dateCreated >= " + filter.P(_startDate));
            if (!string.IsNullOrEmpty(_companyNumber)) filter.Add("co.externalCompanyNumber = " + filter.P(_companyNumber));
            if (!string.IsNullOrEmpty(_contactNumber)) filter.Add("cu.externalContactNumber = " + filter.P(_contactNumber));
            return LoadCollection<Case>("SELECT c.* FROM tbSupportCase c JOIN tbUser cu ON cu.tbUser_ID = c.tbCustomer_ID LEFT JOIN tbCompany co ON co.tbCompany_ID = cu.tbCompany_ID"
                                        + filter.Where + " ORDER BY c.dateCreated", filter.Values);
        }

        /// <summary>
        /// The incidents of the period with their reaction time and the support level changes
        /// (history) they went through.
        /// </summary>
        public DataTable SearchSupportLevelReactionData(IList _currentAndSubCategoryList, DateTime _startDate, DateTime _endDate, bool _includePrivateCases, string _sortColumn,
                                                        string _sortDirection, Hashtable _treeBranches, Mandator _mandator)
        {
            CaseQueryFilter filter = ExportFilter(_currentAndSubCategoryList, _includePrivateCases, _startDate, _endDate, _mandator);
            // The level history is joined in the ON clause. An incident without level changes
            // still appears once with null level columns, and one with n changes appears n times.
            string sql = "SELECT c.tbSupportCase_ID, c.boSupportCaseId, c.problemTitle, c.dateCreated, c.dateFirstResponse, c.reactionTime, sc.boSupportCategoryId,"
                         + " h.dateCreated AS dateLevelChanged, h.changeTextFallback AS supportLevelName" + Cases
                         + " LEFT JOIN tbCaseHistoryEntry h ON h.tbSupportCase_ID = c.tbSupportCase_ID AND h.field = 'CaseHistory.Level'" + filter.Where;
            return Query(filter.Sorted(sql, _sortColumn, _sortDirection, "dateCreated", 0), filter.Values);
        }

        /// <summary>
        /// Incidents on hold whose considered finished date has come.
        /// </summary>
        public IList LoadCasesMeetingRequirementsForReopeningOnHold()
        {
            // dateConsideredFinished must be set, and the current UTC time must have reached it.
            return LoadCollection<Case>("SELECT * FROM tbSupportCase c WHERE c.discriminator = 'I' AND c.caseStatus = 5 AND " + IsSet("c.dateConsideredFinished")
                                        + " AND c.dateConsideredFinished <= @p0 ORDER BY c.tbSupportCase_ID", DateTime.UtcNow);
        }

        public Case LoadCaseByTaskHeader(TaskHeader _taskHeader)
        {
            // Throws when no case refers to the task header, or when several do.
            return LoadSingle<Case>("SELECT * FROM tbSupportCase WHERE tbTaskHeader_ID = @p0", _taskHeader);
        }

        public DataTable LoadCaseByTaskHeaderIdList(IList _taskHeaderList)
        {
            // Ids turns the header list into the array for ANY, and the cast keeps that array a
            // single bound value.
            return Query("SELECT * FROM tbSupportCase WHERE tbTaskHeader_ID = ANY(@p0) ORDER BY tbSupportCase_ID", (object)CaseQueryFilter.Ids(_taskHeaderList));
        }

        public void UpdateMessageCustomer(Case _case, bool _messageCustomer)
        {
            // Writes the column directly; the Case passed in is not changed here.
            Execute("UPDATE tbSupportCase SET messageCustomer = @p1 WHERE tbSupportCase_ID = @p0", _case, _messageCustomer);
        }

        public void UpdateRelatedProblemsCount(Case _supportCase)
        {
            // Counts the links where this case is on either side and the other side is a problem
            // ('P'); the <> test keeps the case itself from counting. Example: case 7 linked to
            // problems 3 and 8 and to incident 9 gets 2.
            Execute("UPDATE tbSupportCase c SET problemsRelatedCount = (SELECT COUNT(*) FROM tbSupportCaseRelation r JOIN tbSupportCase p"
                    + " ON p.tbSupportCase_ID IN (r.tbSupportCase_ID, r.tbRelatedSupportCase_ID) AND p.tbSupportCase_ID <> c.tbSupportCase_ID"
                    + " WHERE p.discriminator = 'P' AND c.tbSupportCase_ID IN (r.tbSupportCase_ID, r.tbRelatedSupportCase_ID)) WHERE c.tbSupportCase_ID = @p0", _supportCase);
        }

        /// <summary>
        /// The cases that a request for change refers to.
        /// </summary>
        public DataTable GetAllSupportCaseWithNotNullRfC()
        {
            // EXISTS returns each case once, however many requests for change refer to it.
            return Query("SELECT c.* FROM tbSupportCase c WHERE EXISTS (SELECT 1 FROM tbRequestForChange r WHERE r.tbSupportCase_ID = c.tbSupportCase_ID) ORDER BY c.tbSupportCase_ID");
        }

        public void UpdateTimeTrackingTotal(Case _supportCase, int _timeTrackingTotal)
        {
            // Writes the column directly, without loading or saving the Case object.
            Execute("UPDATE tbSupportCase SET timeTrackingTotal = @p1 WHERE tbSupportCase_ID = @p0", _supportCase, _timeTrackingTotal);
        }
    }
}
