using System;
using System.Data;
using System.Collections;
using CalsaVel.Support;
using CalsaVel.Domain;
using System.Collections.Generic;
using System.Web.UI;


namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for ICaseManager.
    /// </summary>
    public interface ICaseManager
    {
        /// <summary>
        /// Gets the case by id.
        /// </summary>
        /// <param name="_id">The _id.</param>
        /// <returns></returns>
        CalsaVel.Domain.Case GetCaseById(Int64 _id);

        /// <summary>
        /// Gets the case by bo id.
        /// </summary>
        /// <param name="_boSupportCaseId">The _bo support case id.</param>
        /// <returns></returns>
        CalsaVel.Domain.Case GetCaseByBoId(string _boSupportCaseId);

        /// <summary>
        /// Gets the case by poll identification parameter.
        /// </summary>
        /// <param name="_pollIdentificationParameter">The _poll identification parameter.</param>
        /// <returns></returns>
        CalsaVel.Domain.Case GetCaseByPollIdentificationParameter(string _pollIdentificationParameter);

        /// <summary>
        /// Gets the case by secret key.
        /// </summary>
        /// <param name="_secretKey">The secret key.</param>
        /// <returns></returns>
        CalsaVel.Domain.Case GetCaseBySecretKey(string _secretKey);

        /// <summary>
        /// Creates a copy of the given case.
        /// Will not save the copy to the database.
        /// </summary>
        /// <param name="_originalCase"></param>
        /// <returns></returns>
        CalsaVel.Domain.Case CreateCloneCase(CalsaVel.Domain.Case _originalCase);

        /// <summary>
        /// Adds the case to case relation.
        /// Creates a new case history entry for the support cases.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_relatedCase">The _related case.</param>
        /// <param name="_caseRelation">The _case relation.</param>
        void AddCaseCaseRelation(CalsaVel.Domain.Case _case, CalsaVel.Domain.Case _relatedCase, int _caseRelation);

        /// <summary>
        /// Adds the problem to incident relation.
        /// Creates a new case history entry for the support cases and problems.
        /// </summary>
        /// <param name="_currentProblem">The current problem.</param>
        /// <param name="_relatedCase">The _related case.</param>
        void AddProblemIncidentRelation(CalsaVel.Domain.Problem _currentProblem, CalsaVel.Domain.Case _relatedCase);


        /// <summary>
        /// Deletes the case to case relation.
        /// Creates a new case history entry for the support cases.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <param name="_relatedCase">The _related case.</param>
        void DeleteCaseCaseRelation(CalsaVel.Domain.Case _case, CalsaVel.Domain.Case _relatedCase);

        /// <summary>
        /// Deletes the problem to incident relation.
        /// Creates a new case history entry for the support cases and problems.
        /// </summary>
        /// <param name="_problem">The current problem.</param>
        /// <param name="_currentIncident">The current incident.</param>
        void DeleteProblemIncidentRelation(CalsaVel.Domain.Problem _problem, CalsaVel.Domain.Case _currentIncident);

        /// <summary>
        /// Sets the first response on a case.
        /// </summary>
        /// <param name="_case">The _case.</param>
        void SetFirstResponse(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Calculates the reaction time.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <returns></returns>
        int CalculateReactionTime(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Calculates the solution time.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <returns></returns>
        int CalculateSolutionTime(CalsaVel.Domain.Case _case);

        /// <summary>
        /// Returns the number of relations, that have already been defined between case1 and case2.
        /// So a source can only be related to a given target in a unique way
        /// </summary>
        /// <param name="_case1">The _case1.</param>
        /// <param name="_case2">The _case2.</param>
        /// <returns></returns>
        int GetNumberOfExistingRelations(CalsaVel.Domain.Case _case1, CalsaVel.Domain.Case _case2);

        /// <summary>
        /// Returns the number of cases, that are assigned to a given user.
        /// </summary>
        /// <param name="_assignedUser">The User to whom the cases are assigned.</param>
        /// <param name="_countMessageCustomerOnly">Count all the cases or those that are marked as MessageCustomer</param>
        int GetNumberOfAssignedCases(CalsaVel.Domain.User _assignedUser, bool _countMessageCustomerOnly);


        /// <summary>
        /// Returns incidents assigned to users whose ids are not in the given list of logged-in
        /// user ids.
        /// </summary>
        IList GetAssignedIncidentsOfLoggedOutUsers(List<long> _loggedInUserIds);

        /// <summary>
        /// Retrieves all cases, which meet the requirements for an level1 Escalation to be triggered.
        /// </summary>
        /// <param name="_considerResponseTime">if set to <c>true</c> response time will also be considered for the escalation.</param>
        /// <param name="_considerWorkingTimes">if set to <c>true</c> working times will also be considered for the escalation.</param>
        /// <returns>Retrieves all cases, which meet the requirements for an level1 Escalation to be triggered.</returns>
        IList GetCasesMeetingRequirementsForLevel1Escalation(bool _considerResponseTime, bool _considerWorkingTimes);
        /// <summary>
        /// Updates the next level1 escalation date of all cases, which meet the requirements for an level1 Escalation of the level1 escalation be reset.
        /// </summary>
        /// <param name="_considerResponseTime">if set to <c>true</c> response time will also be considered for the escalation.</param>
        /// <param name="_considerWorkingTimes">if set to <c>true</c> working times will also be considered for the escalation.</param>
        void UpdateCasesMeetingRequirementsForLevel1Escalation(bool _considerResponseTime, bool _considerWorkingTimes);

        /// <summary>
        /// Retrieves all cases, which meet the requirements for an level2 Escalation to be triggered.
        /// </summary>
        /// <param name="_considerResponseTime">if set to <c>true</c> response time will also be considered for the escalation.</param>
        /// <param name="_considerWorkingTimes">if set to <c>true</c> working times will also be considered for the escalation.</param>
        /// <returns>Retrieves all cases, which meet the requirements for an level2 Escalation to be triggered.</returns>
        IList GetCasesMeetingRequirementsForLevel2Escalation(bool _considerResponseTime, bool _considerWorkingTimes);
        /// <summary>
        /// Updates the next level2 escalation date of all cases, which meet the requirements for an level2 Escalation of the level2 escalation be reset.
        /// </summary>
        /// <param name="_considerResponseTime">if set to <c>true</c> response time will also be considered for the escalation.</param>
        /// <param name="_considerWorkingTimes">if set to <c>true</c> working times will also be considered for the escalation.</param>
        void UpdateCasesMeetingRequirementsForLevel2Escalation(bool _considerResponseTime, bool _considerWorkingTimes);
        /// <summary>
        /// Retrieves all cases, which meet the requirements for a repeated level2 Escalation to be triggered.
        /// </summary>
        /// <param name="_considerResponseTime">if set to <c>true</c> response time will also be considered for the escalation.</param>
        /// <returns>Retrieves all cases, which meet the requirements for a repeated level2 Escalation to be triggered.</returns>
        IList GetCasesMeetingRequirementsForRepeatedLevel2EscalationMail(bool _considerResponseTime);
        /// <summary>
        /// Updates the next repeated level2 escalation date of all cases, which meet the requirements for a repeated level2 Escalation of the repeated level2 escalation be reset.
        /// </summary>
        /// <param name="_considerResponseTime">if set to <c>true</c> response time will also be considered for the escalation.</param>
        void UpdateCasesMeetingRequirementsForRepeatedLevel2EscalationMail(bool _considerResponseTime);

        /// <summary>
        /// Retrieves all cases, which meet the requirements for a overdue Escalation to be triggered.
        /// </summary>
        /// <param name="_considerResponseTime">if set to <c>true</c> response time will also be considered for the escalation.</param>
        /// <param name="_considerWorkingTimes">if set to <c>true</c> working times will also be considered for the escalation.</param>
        /// <returns>Retrieves all cases, which meet the requirements for a overdue Escalation to be triggered.</returns>
        IList GetCasesMeetingRequirementsForOverdueEscalation(bool _considerResponseTime, bool _considerWorkingTimes);
        /// <summary>
        /// Updates the next overdue escalation date of all cases, which meet the requirements for an overdue Escalation of the overdue escalation be reset.
        /// </summary>
        /// <param name="_considerResponseTime">if set to <c>true</c> response time will also be considered for the escalation.</param>
        /// <param name="_considerWorkingTimes">if set to <c>true</c> working times will also be considered for the escalation.</param>
        void UpdateCasesMeetingRequirementsForOverdueEscalation(bool _considerResponseTime, bool _considerWorkingTimes);


        /// <summary>
        /// Retrieves all cases, which are associated to a problem for level 3 support.
        /// </summary>
        /// <param name="_problem">The _problem.</param>
        /// <returns>
        /// Retrieves all cases, which are associated to a problem for level 3 support.
        /// </returns>
        IList GetAssociatedIncidentsByProblem(CalsaVel.Domain.Problem _problem);

        /// <summary>
        /// Retrieves all cases where a survey should be sent on case closed.
        /// </summary>
        /// <param name="_caseClosedMailDelayMinutes">The delay how long we should wait until we call a case closed.</param>
        /// <returns>Retrieves all cases where a survey should be sent on case closed.</returns>
        IList GetIncidentsMeetingRequirementsForSurvey(long _caseClosedMailDelayMinutes);




        /// <summary>
        /// Stores the given time tracking total on the support case.
        /// </summary>
        void SetTimeTrackingTotal(CalsaVel.Domain.Case _supportCase, int _timeTrackingTotal);

        /// <summary>
        /// Searches for cases that may duplicate the given case, within what the session user and
        /// their support teams may see. Private cases are included only when the flag is set.
        /// </summary>
        DataTable SearchDuplicateSupportCases(CalsaVel.Domain.User _currentSessionUser,
                                                System.Collections.IList _supportTeamsOfSessionUser,
                                                bool _includePrivateCases,
                                                CalsaVel.Domain.Case _duplicateCase,
                                                string _caseDiscriminator,
                                                string _sortColumn,
                                                string _sortOrder);


        /// <summary>
        /// Counts overdue support cases per category within the given category and its sub
        /// categories, private flag and mandator.
        /// </summary>
        DataTable GetOverdueSupportCaseCount(CalsaVel.Domain.SupportCategory _currentSupportCategory,
                                                System.Collections.IList _currentAndSubCategoryIdList,
                                                bool _showPrivate,
                                                CalsaVel.Domain.Mandator _mandator);


        /// <summary>
        /// Returns reaction data per support level for the given categories, date range and
        /// mandator. The tree branches table carries the category tree used for grouping.
        /// </summary>
        DataTable SearchSupportLevelReactionData(System.Collections.IList _currentAndSubCategoryList,
                                                 System.DateTime _startDate,
                                                 System.DateTime _endDate,
                                                 bool _includePrivateCases,
                                                 string _sortColumn,
                                                 string _sortDirection,
                                                 System.Collections.Hashtable _treeBranches,
                                                 CalsaVel.Domain.Mandator _mandator);
        

        /// <summary>
        /// Raw data export per support level, filtered by category, date range and mandator;
        /// _prepareForGUI switches between display and export form.
        /// </summary>
        DataTable GetRawDataExportSupportLevel(CalsaVel.Domain.SupportCategory _currentSupportCategory,
                                       System.Collections.IList _currentAndSubCategoryIdList,
                                       System.DateTime _startDate,
                                       System.DateTime _endDate,
                                       string _sortColumn,
                                       string _sortOrder, bool _prepareForGUI,
                                       CalsaVel.Domain.Mandator _mandator);


        /// <summary>
        /// Raw data export of incidents. When _includeTimeTrackingTotal is set, the time tracking
        /// total of each case is added to the result.
        /// </summary>
        DataTable GetRawDataExportIncidents(CalsaVel.Domain.SupportCategory _currentSupportCategory, 
                            System.Collections.IList _currentAndSubCategoryIdList,
                           bool _showPrivate,
                           System.DateTime _startDate,
                           System.DateTime _endDate,
                           string _sortColumn,
                           string _sortOrder,
                           System.Collections.Hashtable _treeBranches, bool _prepareForGUI,
                                          CalsaVel.Domain.Mandator _mandator, bool _includeTimeTrackingTotal);


        /// <summary>
        /// Raw data export of cases together with their solutions, taking the same filters as
        /// GetRawDataExportIncidents.
        /// </summary>
        DataTable GetRawDataExportCaseWithSolution(CalsaVel.Domain.SupportCategory _currentSupportCategory, 
                        System.Collections.IList _currentAndSubCategoryIdList, 
                        bool _showPrivate,
                        System.DateTime _startDate,
                        System.DateTime _endDate,
                        string _sortColumn,
                        string _sortOrder,
                        System.Collections.Hashtable _treeBranches, 
                        bool _prepareForGUI,
                        CalsaVel.Domain.Mandator _mandator);


        /// <summary>
        /// Raw data export of cases with their reaction time, filtered by the priority given as
        /// _tbPriorityId.
        /// </summary>
        DataTable GetRawDataExportCasesWithReactionTime(System.Collections.IList _currentAndSubCategoryList,
                                                        bool _icludePrivateCases,
                                                        long _tbPriorityId,
                                                        System.DateTime _startDate,
                                                        System.DateTime _endDate,
                                                        string _sortColumn,
                                                        string _sortDirection,
                                                        System.Collections.Hashtable _treeBranches,
                                                        CalsaVel.Domain.Mandator _mandator);

        /// <summary>
        /// Raw data export of cases with their solution time, filtered by the priority given as
        /// _tbPriorityId.
        /// </summary>
        DataTable GetRawDataExportCasesWithSolutionTime(System.Collections.IList _currentAndSubCategoryList,
                                                        bool _includePrivateCases,
                                                        long _tbPriorityId,
                                                        System.DateTime _startDate,
                                                        System.DateTime _endDate,
                                                        string _sortColumn,
                                                        string _sortDirection,
                                                        System.Collections.Hashtable _treeBranches,
                                                        CalsaVel.Domain.Mandator _mandator);



        /// <summary>
        /// Reaction times aggregated over the date range; _scale sets the size of the buckets used
        /// for aggregation.
        /// </summary>
        DataTable GetRawDataExportAggregatedCasesWithReactionTime(System.Collections.IList _currentAndSubCategoryList,
                                                               bool _icludePrivateCases,
                                                               long _tbPriorityId,
                                                               System.DateTime _startDate,
                                                               System.DateTime _endDate,
                                                                int _scale,
                                                                CalsaVel.Domain.Mandator _mandator);




        /// <summary>
        /// Solution times aggregated over the date range; _scale sets the size of the buckets, as
        /// for reaction times.
        /// </summary>
        DataTable GetRawDataExportAggregatedCasesWithSolutionTime(System.Collections.IList _currentAndSubCategoryList,
                                                               bool _icludePrivateCases,
                                                               long _tbPriorityId,
                                                               System.DateTime _startDate,
                                                               System.DateTime _endDate,
                                                               int _scale,
                                                               CalsaVel.Domain.Mandator _mandator);








        /// <summary>
        /// Returns its results through the ref parameters instead of a return value: the solution
        /// rate, the number of cases closed in first level and the number of closed cases. Callers
        /// must pass initialised variables.
        /// </summary>
        void GetFirstLevelSolutionRate(System.Collections.IList _currentAndSubCategoryList,
                                      CalsaVel.Domain.Mandator _mandator,
                                      System.DateTime _startDate,
                                      System.DateTime _endDate,
                                      ref double _dblSolutionQuote,
                                      ref int _iFirstLevelClosed,
                                      ref int _iClosedComplete);

        /// <summary>
        /// Returns the data behind the first level solution rate for the given categories and date
        /// range.
        /// </summary>
        DataTable GetFirstLevelSolutionRateData(System.Collections.IList _currentAndSubCategoryList,                                                          
                                                System.DateTime _startDate,
                                                System.DateTime _endDate,
                                                System.Collections.Hashtable _treeBranches);



        /// <summary>
        /// Searches for cases using latest modification date as parameter.
        /// </summary>
        /// <param name="_lastExportDateTime"></param>
        /// <param name="_applicationURLForSecretKeyColumn"></param>
        /// <returns></returns>
        DataTable SearchCasesForCaseExportService(DateTime _lastExportDateTime, string _applicationURLForSecretKeyColumn);


        /// <summary>
        /// Returns cases for the web service for the given company and contact numbers, starting at
        /// the given date.
        /// </summary>
        IList GetCasesForWebservice(string _companyNumber, string _contactNumber, DateTime _startDate);


        /// <summary>
        /// Returns cases on hold that meet the requirements to be reopened.
        /// </summary>
        IList GetCasesMeetingRequirementsForReopeningOnHold();

        /// <summary>
        /// Determines whether [is user allowed to access case category] [the specified _category id].
        /// </summary>
        /// <param name="_categoryId">The _category id.</param>
        /// <param name="_page">The _page.</param>
        /// <returns>
        /// 	<c>true</c> if [is user allowed to access case category] [the specified _category id]; otherwise, <c>false</c>.
        /// </returns>
        bool IsUserAllowedToAccessCaseCategory(string _categoryId, Page _page);

        /// <summary>
        /// Gets the case by task header.
        /// </summary>
        /// <param name="_taskHeader">The task header.</param>
        /// <returns></returns>
        Case GetCaseByTaskHeader(TaskHeader _taskHeader);

        
       /// <summary>
       /// Returns the cases belonging to the task headers in the given list as a table.
       /// </summary>
       DataTable GetCaseByTaskHeaderIdList(System.Collections.IList  _taskHeaderList);


        /// <summary>
        /// Returns all support cases whose RfC is set.
        /// </summary>
        DataTable GetAllSupportCaseWithNotNullRfC();

        /// <summary>
        /// Returns true when the customer of the case has changed.
        /// </summary>
        bool CheckCustomerHasChanged(Case _case);


        /// <summary>
        /// Checks if the current user can access the case cause of empty my incident list
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <returns></returns>
        bool CheckIfCurrentUserCanAccessCaseCauseOfMyIncidentRules(Case _case);


        /// <summary>
        /// Creates the search for the my incident list. Some filter criterias are preset.
        /// </summary>
        /// <returns></returns>
        ISearch CreateSearch();

        /// <summary>
        /// Performs the search of the my incident list.
        /// </summary>
        /// <returns></returns>
        DataTable PerformMyIncidentsSearch(ISearch _search);


       /// <summary>
        /// Adds the filter criterias which are configured on the my incident list by default.
        /// </summary>
        /// <param name="_search">The _search.</param>
        /// <param name="_caseMetaSearch">The _case meta search.</param>
        void AddMyIncidentListDefaultFilters(ISearch _search, IMetaSearch _caseMetaSearch);


        /// <summary>
        /// Sets the message customer flag on the case for the related problem.
        /// </summary>
        void SetMessageCustomerFlag(Case _case, Problem _relatedProblem);
        /// <summary>
        /// Resets the message customer flag on the case.
        /// </summary>
        void ResetMessageCustomerFlag(Case _case);
        
    }
}
