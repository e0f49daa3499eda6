/*
 * Declares the data access contract for support cases: single-case lookups by several keys,
 * counts, save, case-to-case relations, one wide filtered search, escalation queries, report
 * exports and targeted field updates. Results come back as domain Case objects, untyped IList
 * collections, or DataTable rows. Many exports share a parameter pattern: a category object and/or
 * a list of the category and sub-category ids, a date range, sort column and direction strings, a
 * Hashtable of tree branches, and a Mandator. The escalation queries come in Load/Update pairs
 * whose parameters match.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CalsaVel.Data
{
    /// <summary>
    /// Queries for Case.
    /// </summary>
    public interface ICaseDAO
    {
        /// <summary>
        /// These four lookups each return one Case, keyed by numeric id, string id, poll
        /// identification parameter or secret key.
        /// </summary>
        Domain.Case LoadById(long _id);
        Domain.Case LoadByBoId(string _boSupportCaseId);
        Domain.Case LoadByPollIdentificationParameter(string _pollIdentificationParameter);
        Domain.Case LoadBySecretKey(string _secretKey);

        int LoadCategoryCasesCount(Domain.SupportCategory _category);
        /// <summary>
        /// The count is limited to one mandator, and the boolean flag is passed through to the
        /// query.
        /// </summary>
        int LoadNumberOfAssignedIncidents(Domain.User _assignedUser, Domain.Mandator _mandator, bool _countMessageCustomerOnly);
        /// <summary>
        /// Counts the relations between two given cases; AddCaseRelation and DeleteCaseRelation
        /// below act on the same kind of pair.
        /// </summary>
        int LoadNumberOfExistingRelations(Domain.Case _case1, Domain.Case _case2);

        void Save(Domain.Case _case);

        /// <summary>
        /// The relation kind is a plain int, so its meaning is fixed by callers and the
        /// implementation, not by a type.
        /// </summary>
        void AddCaseRelation(Domain.Case _case, Domain.Case _relatedCase, int _caseRelation);

        /// <summary>
        /// Unlike AddCaseRelation, this takes no relation kind and acts on the case pair alone.
        /// </summary>
        void DeleteCaseRelation(Domain.Case _case, Domain.Case _relatedCase);

        /// <summary>
        /// Takes 31 positional parameters, 14 of them bool flags: session user and team scope, a
        /// case checked for duplicates, category and sub-category ids, customer inclusion flags,
        /// status and level ints, string filters, keyword search switches, a Hashtable of
        /// additional criteria, sort column and order, and an Int32 _selectTop. Because so many
        /// adjacent bools share a type, swapping two arguments still compiles. Any change to the
        /// list must be made in every implementation and every caller.
        /// </summary>
        DataTable SearchSupportCasesWithFilters(
                            Domain.User _sessionUser,
                            System.Collections.IList _supportTeamsOfSessionUser,
                            Domain.Case _duplicateCase,
                            Domain.SupportCategory _currentSupportCategory,
                            System.Collections.IList _currentAndSubCategoryIdList,
                            Domain.Customer _customer,
                            bool _includeCasesOfCustomer,
                            bool _includeCasesOfBusinessAssociate,
                            bool _includeCasesOfCustomerDelivery,
                            bool _includeCasesEditedBySessionUser,
                            bool _includeOnlyCasesAssignedToSessionUser,
                            bool _includePrivateCases,
                            bool _hideClosedCases,
                            bool _includeMessageCustomer,
                            bool _includeEscalatedCasesAlways,
                            bool _includeAssignedCases,
                            Int32 _caseStatus,
                            Int32 _caseLevel,
                            String _boCaseId,
                            String _caseDiscriminator,
                            String _assignedToUserFreeTextFilter,
                            String _customerFreeTextFilter,
                            String _keyword,
                            bool _enableSearchOnSolutions,
                            bool _enableSearchOnComments,
                            bool _enableSearchOnPrivateComments,
                            bool _extendedCustomerSearch,
                            System.Collections.Hashtable _additionalCriteria,
                            String _sortColumn,
                            String _sortOrder,
                            Int32 _selectTop);

        /// <summary>
        /// Takes a source and a target category, so it acts on a whole category in one call rather
        /// than on one case at a time.
        /// </summary>
        void UpdateCaseCategory(Domain.SupportCategory _sourceCategory, Domain.SupportCategory _targetCategory);

        /// <summary>
        /// Returns an int count for one Problem.
        /// </summary>
        int GetRelatedCasesBeeingEditedCount(Domain.Problem _problem);

        /// <summary>
        /// These two return untyped ILists: the cases of one assigned user, and the incidents
        /// associated with one Problem.
        /// </summary>
        System.Collections.IList LoadCasesByAssignedUser(Domain.User _user);

        System.Collections.IList LoadAssociatedIncidentsByProblem(Domain.Problem _problem);

        #region Escalation Related
        /// <summary>
        /// Each Load in this region has an Update taking the same parameters; the repeated level-2
        /// mail pair takes only the response-time flag.
        /// </summary>
        System.Collections.IList LoadCasesMeetingRequirementsForLevel1Escalation(bool _considerResponseTime, bool _considerWorkingTimes);
        void UpdateCasesMeetingRequirementsForLevel1Escalation(bool _considerResponseTime, bool _considerWorkingTimes);

        System.Collections.IList LoadCasesMeetingRequirementsForLevel2Escalation(bool _considerResponseTime, bool _considerWorkingTimes);
        void UpdateCasesMeetingRequirementsForLevel2Escalation(bool _considerResponseTime, bool _considerWorkingTimes);

        System.Collections.IList LoadCasesMeetingRequirementsForRepeatedLevel2EscalationMail(bool _considerResponseTime);
        void UpdateCasesMeetingRequirementsForRepeatedLevel2EscalationMail(bool _considerResponseTime);

        System.Collections.IList LoadCasesMeetingRequirementsForOverdueEscalation(bool _considerResponseTime, bool _considerWorkingTimes);
        void UpdateCasesMeetingRequirementsForOverdueEscalation(bool _considerResponseTime, bool _considerWorkingTimes);
        #endregion Escalation Related

        /// <summary>
        /// Returns the overdue count as a DataTable rather than an int, limited by category and
        /// sub-category ids, the private flag and the mandator.
        /// </summary>
        System.Data.DataTable GetOverdueSupportCaseCount(Domain.SupportCategory _currentSupportCategory, System.Collections.IList _currentAndSubCategoryIdList, bool _showPrivate, Domain.Mandator _mandator);

        /// <summary>
        /// Unlike the other raw exports, this takes no private flag and no tree-branches Hashtable.
        /// </summary>
        System.Data.DataTable GetRawDataExportSupportLevel(
            Domain.SupportCategory _currentSupportCategory,
            System.Collections.IList _currentAndSubCategoryIdList,
            DateTime _startDate,
            DateTime _endDate,
            String _sortColumn,
            String _sortOrder,
            bool _prepareForGUI,
            Domain.Mandator _mandator);


        /// <summary>
        /// Same parameters in the same order as GetRawDataExportCaseWithSolution, plus a trailing
        /// _includeTimeTrackingTotal.
        /// </summary>
        System.Data.DataTable GetRawDataExport(
            Domain.SupportCategory _currentSupportCategory,
            System.Collections.IList _currentAndSubCategoryIdList,
            bool _showPrivate,
            System.DateTime _startDate,
            System.DateTime _endDate,
            String _sortColumn,
            String _sortOrder,
            System.Collections.Hashtable _treeBranches,
            bool _prepareForGUI,
            Domain.Mandator _mandator,
            bool _includeTimeTrackingTotal);

        System.Data.DataTable GetRawDataExportCaseWithSolution(
            Domain.SupportCategory _currentSupportCategory,
            System.Collections.IList _currentAndSubCategoryIdList,
            bool _showPrivate,
            System.DateTime _startDate,
            System.DateTime _endDate,
            String _sortColumn,
            String _sortOrder,
            System.Collections.Hashtable _treeBranches,
            bool _prepareForGUI,
            Domain.Mandator _mandator);



        /// <summary>
        /// The reaction-time and solution-time exports share one signature: a category list with no
        /// category object, a numeric priority id, a date range, sort column and direction, tree
        /// branches and a mandator.
        /// </summary>
        System.Data.DataTable GetRawDataExportCasesWithReactionTime(
            System.Collections.IList _currentAndSubCategoryList,
            bool _icludePrivateCases,
            long _tbPriorityId,
            System.DateTime _startDate,
            System.DateTime _endDate,
            String _sortColumn,
            String _sortDirection,
            System.Collections.Hashtable _treeBranches,
            Domain.Mandator _mandator);

        System.Data.DataTable GetRawDataExportCasesWithSolutionTime(
            System.Collections.IList _currentAndSubCategoryList,
            bool _icludePrivateCases,
            long _tbPriorityId,
            System.DateTime _startDate,
            System.DateTime _endDate,
            String _sortColumn,
            String _sortDirection,
            System.Collections.Hashtable _treeBranches,
            Domain.Mandator _mandator);

        /// <summary>
        /// The aggregated variants drop sorting and tree branches and add an int _scale; the
        /// reaction-time and solution-time versions take identical parameters.
        /// </summary>
        System.Data.DataTable GetRawDataExportAggregatedCasesWithReactionTime(
            System.Collections.IList _currentAndSubCategoryList,
            bool _icludePrivateCases,
            long _tbPriorityId,
            System.DateTime _startDate,
            System.DateTime _endDate,
            int _scale,
            Domain.Mandator _mandator);

        System.Data.DataTable GetRawDataExportAggregatedCasesWithSolutionTime(            
            System.Collections.IList _currentAndSubCategoryList,
            bool _icludePrivateCases,
            long _tbPriorityId,
            System.DateTime _startDate,
            System.DateTime _endDate,
            int _scale,
            Domain.Mandator _mandator);

        /// <summary>
        /// Returns a plain int; here, as in GetFirstLevelSolutionRateData, the mandator comes
        /// before the date range.
        /// </summary>
        int GetCountOfClosedCases(
            System.Collections.IList _currentAndSubCategoryList,
            Domain.Mandator _mandator,
            DateTime _startDate,
            DateTime _endDate);

        System.Data.DataTable GetFirstLevelSolutionRateData(
            System.Collections.IList _currentAndSubCategoryList,
            Domain.Mandator _mandator,
            DateTime _startDate,
            DateTime _endDate,
            System.Collections.Hashtable _treeBranches);


        /// <summary>
        /// The delay is given in minutes, as a long.
        /// </summary>
        System.Collections.IList LoadIncidentsMeetingRequirementsForSurvey(long _caseClosedMailDelayMinutes);
        /// <summary>
        /// By its name, the argument holds the ids of logged-in users, not of the logged-out users
        /// named in the method.
        /// </summary>
        System.Collections.IList LoadAssignedCasesOfLoggedOutUsers(List<long> _loggedInUserIds);

        /// <summary>
        /// Returns a DataTable from a last-export timestamp, with an application URL string passed
        /// in for the secret-key column.
        /// </summary>
        DataTable SearchCasesForCaseExportService(DateTime _lastExportDateTime, String _applicationURLForSecretKeyColumn);

        /// <summary>
        /// Filters by company number and contact number strings and by a start date.
        /// </summary>
        System.Collections.IList LoadCasesForWebservice(String _companyNumber, String _contactNumber, DateTime _startDate);

        /// <summary>
        /// Takes the same inputs as GetRawDataExportCasesWithReactionTime except the priority id,
        /// with the private flag placed after the dates instead of before them.
        /// </summary>
        System.Data.DataTable SearchSupportLevelReactionData(
            System.Collections.IList _currentAndSubCategoryList,
            System.DateTime _startDate,
            System.DateTime _endDate,
            bool _includePrivateCases,
            String _sortColumn,
            String _sortDirection,
            System.Collections.Hashtable _treeBranches,
            Domain.Mandator _mandator);
       
        /// <summary>
        /// Loads support cases that have the status On Hold and where the owning 
        /// user has not been active for a configured number of days. These support 
        /// cases can then be reopened.
        /// </summary>
        /// <returns>
        /// A list of support cases that have the status On Hold and where the 
        /// owning user has not been active for a configured number of days.
        /// </returns>
        System.Collections.IList LoadCasesMeetingRequirementsForReopeningOnHold();

        /// <summary>
        /// The single-header form returns one Case; the list form takes an untyped IList of task
        /// headers and returns a DataTable.
        /// </summary>
        Domain.Case LoadCaseByTaskHeader(Domain.TaskHeader _taskHeader);
        DataTable LoadCaseByTaskHeaderIdList(System.Collections.IList _taskHeaderList);

        //Update the flag whether a customer should receive notifications on private comments and attachments
        void UpdateMessageCustomer(Domain.Case _case, bool _messageCustomer);

        //Update the count of the relationship to problems
        void UpdateRelatedProblemsCount(Domain.Case _supportCase);

        /// <summary>
        /// Takes no filter arguments, not even a mandator.
        /// </summary>
        DataTable GetAllSupportCaseWithNotNullRfC();

        //Update the sum of the time tracking entries
        void UpdateTimeTrackingTotal(Domain.Case _supportCase, int _timeTrackingTotal);
    }
}
