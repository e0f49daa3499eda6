using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using log4net;
using Spring.Context.Support;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Description of ProblemManager.
    /// </summary>
    public class ProblemManager : CaseManager, IProblemManager
    {
        #region Variables

        private ICaseEscalationManager caseEscalationManager;
        private IProblemDAO problemDAO;

        #endregion

        #region Properties (injected)

        public ICaseEscalationManager CaseEscalationManager
        {
            set { caseEscalationManager = value; }
        }

        public IProblemDAO ProblemDAO
        {
            set { problemDAO = value; }
        }

        #endregion

        #region Implementation of IProblemManager
        public Problem GetProblemById(long _id)
        {
            return problemDAO.LoadById(_id);
        }

        public Problem GetProblemByBoId(string _boSupportCaseId)
        {
            return problemDAO.LoadByBoId(_boSupportCaseId);
        }

        [Spring.Transaction.Interceptor.Transaction(Spring.Transaction.TransactionPropagation.Required)]
        public void SaveProblem(Problem _problem)
        {
            bool sendNotification = false;
            // A problem that has never been saved counts as new; the flag is captured before the
            // first Save assigns an Id.
            bool isCreateCase = !_problem.isPersistent();

            //retrieve old case
            Problem oldProblem = new Problem();

            if (_problem.isPersistent())
            {
                oldProblem = this.GetProblemById(_problem.Id);
            }

            // Only a stored old problem can have a changed priority; a new problem never restarts
            // escalation through this flag.
            bool priorityChanged = oldProblem.isPersistent() && !(oldProblem.priority.Id == _problem.priority.Id);

            //Prepare AutoCalculate Fields(independent of isNew or hasChanged)
            this.PrepareAutoCalcProblemFields(_problem, oldProblem, priorityChanged);

            _problem.dateLastChanged = DateTime.UtcNow;
            if(_problem.user != null) {
                _problem.lastUser = _problem.user;    
            }
            
            _problem.dateLastChanged = DateTime.UtcNow;

            // The first Save assigns the Id, which the second Save copies into boSupportCaseId, so
            // both saves are needed for a new problem.
            problemDAO.Save(_problem);

            if (isCreateCase)
            {
                _problem.boSupportCaseId = _problem.Id.ToString();
                problemDAO.Save(_problem);

                // new Case, no change to fields
                caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseCreated(_problem);
                // A failed notification is only logged, so the saved problem and its history
                // entries still commit.
                try
                {
                    communicationManager.SendNotificationToSupportTeamsAboutImportantCaseUpdate(_problem);
                }
                catch (SendNotificationException e)
                {
                    log.Error("SendNotificationToProblemOwnerAndSupportTeamsAboutImportantCaseUpdate failed during SaveProblem", e);
                }
            }
            else
            {
                // check for change user assignment
                if (_problem.user != null && !_problem.user.Equals(oldProblem.user))
                {
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnUserAssigned(_problem);
                }
                else if (_problem.user == null && oldProblem.user != null)
                {
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnUserUnAssigned(_problem);
                }

                // check if case data has changed
                if (_problem.isPrivate != oldProblem.isPrivate
                    || !_problem.problemTitle.Trim().Equals(oldProblem.problemTitle.Trim())
                    || !_problem.problemDescription.Trim().Equals(oldProblem.problemDescription.Trim())
                    || _problem.entrance != oldProblem.entrance
                    || _problem.replyType != oldProblem.replyType
                    || (_problem.supportLocale != null && !_problem.supportLocale.Equals(oldProblem.supportLocale)))
                {
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseDataChanged(_problem);
                }

                if (_problem.dateConsideredFinished.CompareTo(oldProblem.dateConsideredFinished) != 0)
                {
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnDateConsideredFinishedChanged(_problem);
                }

                // support category
                if (_problem.supportCategory != null && !_problem.supportCategory.Equals(oldProblem.supportCategory))
                {
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnSupportCategoryChanged(_problem);
                    sendNotification = true;
                }

                if (_problem.supportLevel != null && !_problem.supportLevel.Equals(oldProblem.supportLevel))
                {
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseLevelChanged(_problem);
                    sendNotification = true;
                }

                // change case status
                if (_problem.caseStatus != oldProblem.caseStatus)
                {
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseStatusChanged(_problem);

                    if (_problem.caseStatus == 0)
                    {
                        sendNotification = true;
                    }

                    if (_problem.caseStatus == 3)
                    {
                        try
                        {
                            communicationManager.SendNotificationAboutSupportCaseClosure(_problem);
                        }
                        catch (SendNotificationException e)
                        {
                            log.Error("SendNotificationAboutSupportCaseClosure failed during SaveProblem", e);
                        }
                    }
                }

                if (sendNotification)
                {
                    try
                    {
                        communicationManager.SendNotificationToSupportTeamsAboutImportantCaseUpdate(_problem);
                    }
                    catch (SendNotificationException e)
                    {
                        log.Error("SendNotificationToProblemOwnerAndSupportTeamsAboutImportantCaseUpdate failed during SaveProblem", e);
                    }
                }
            }

            // check for change of support team assignment
            if ((_problem.supportTeam != null && oldProblem.supportTeam == null)
                || (_problem.supportTeam != null && oldProblem.supportTeam != null && !_problem.supportTeam.Equals(oldProblem.supportTeam)))
            {
                caseHistoryEntryManager.CreateCaseHistoryEntryOnSupportTeamAssigned(_problem);
            }
            else if (_problem.supportTeam == null && oldProblem.supportTeam != null)
            {
                caseHistoryEntryManager.CreateCaseHistoryEntryOnSupportTeamUnAssigned(_problem);
            }

            // check if priority of product or support service has been changed
            if (_problem.priority != null && !_problem.priority.Equals(oldProblem.priority))
            {
                caseHistoryEntryManager.CreateCaseHistoryEntryOnPriorityChanged(_problem);
            }
        }

        /// <summary>
        /// Sets creation and escalation fields before saving; for a new problem or a changed
        /// priority, escalation level and overdue flag are reset and the dates recalculated.
        /// </summary>
        protected virtual void PrepareAutoCalcProblemFields(Problem _problem, Problem _oldProblem, bool _priorityChanged)
        {
            //Prepare AutoCalculate Fields(independent of isNew or hasChanged)
            if (!_problem.isPersistent())
            {
                _problem.dateCreated = System.DateTime.UtcNow;
            }

            if (!_problem.isPersistent() || _priorityChanged)
            {
                // Escalation normally restarts from the creation date; only the global setting
                // moves the start to now on a priority change.
                _problem.dateEscalationStart = _problem.dateCreated;

                if (_priorityChanged && globalSettings.restartEscalationOnPriorityChange)
                {
                    _problem.dateEscalationStart = System.DateTime.UtcNow;
                }

                _problem.escalationLevel = 0;
                _problem.isOverdue = false;
                caseEscalationManager.UpdateCaseEscalationDates(_problem, globalSettings.enableWorkingTimes);
            }
        }

        public int GetNumberOfUnclosedProblemsByCase(Case _case)
        {
            return problemDAO.LoadNumberOfUnclosedProblemsByCase(_case);
        }

        public int GetNumberOfAssignedProblems(User _user)
            {
            // Counts are limited to the mandator of the user's current role, so currentRole must
            // be set.
            return problemDAO.LoadNumberOfAssignedProblems(_user,_user.currentRole.mandator);
        }

        public bool CheckIfRelatedCasesBeeingEdited(Problem _currentProblem)
        {
            return (caseDAO.GetRelatedCasesBeeingEditedCount(_currentProblem) > 0);

        }

        public bool DoesProblemContainEightDReportRelevantConfigurationItems(Problem _problem)
        {
            return problemDAO.DoesProblemContainEightDReportRelevantConfigurationItems(_problem);
        }
        #endregion

        public IList GetAssignedProblemsOfLoggedOutUsers(List<long> _loggedInUserIds)
        {
            return problemDAO.LoadAssignedProblemsOfLoggedOutUsers(_loggedInUserIds);
        }

        public DataTable GetRawDataExportProblems(SupportCategory _supportCategory,IList _currentAndSubCategoryIdList, bool _includePrivateProblems, DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortDirection, bool _prepareForGUI,Mandator _mandator)
        {
            return problemDAO.GetRawDataExport(_supportCategory, _currentAndSubCategoryIdList, _includePrivateProblems, _startDate, _endDate, _sortColumn, _sortDirection, _prepareForGUI, _mandator);
        }

        #region Problem searches



        /// <summary>
        /// Returns the result of a search with all parameter of the provided case search filter class
        /// by the constraint of this case manager.
        /// </summary>
        /// <param name="_filters">The parameter for the search</param>
        /// <returns>
        /// The result of a search with all parameter of the provided case search filter class
        /// </returns>
        public DataTable SearchProblemsForProblemPool(SupportCaseSearchParams _filters)
        {
            _filters.ProblemForRelatedCasesSearch = null; //attribute only needed in related cases Dialog
            _filters.IncludeOnlyAssignedProblems = false;
            _filters.IncludeOnlyEditedProblems = false;
            _filters.IncludeOnlyOwnedByProblems = false;
            _filters.Discriminator = "P"; //problem filter
            _filters.KeywordSearchInSolutions = true;

            return problemDAO.SearchProblemsWithFilters(_filters, globalSettings.selectTopNumber);
        }

        /// <summary>
        /// Returns the result of a search with all parameter of the provided case search filter class
        /// by the constraint of this case manager.
        /// </summary>
        /// <param name="_filters">The parameter for the search</param>
        /// <returns>
        /// The result of a search with all parameter of the provided case search filter class
        /// </returns>
        public DataTable SearchProblemsEditedByUser(SupportCaseSearchParams _filters)
        {
            _filters.SupportTeamsOfSessionUser = null; //not filterable in this case
            _filters.ProblemForRelatedCasesSearch = null; //attribute only needed in related cases Dialog
            _filters.IncludeOnlyAssignedProblems = false;
            _filters.IncludeOnlyEditedProblems = true;
            _filters.IncludeOnlyOwnedByProblems = false;
            _filters.Discriminator = "P"; //problem filter
            _filters.KeywordSearchInSolutions = true;

            return problemDAO.SearchProblemsWithFilters(_filters, globalSettings.selectTopNumber);
        }

        /// <summary>
        /// Returns the result of a search with all parameter of the provided case search filter class
        /// by the constraint of this case manager.
        /// </summary>
        /// <param name="_filters">The parameter for the search</param>
        /// <returns>
        /// The result of a search with all parameter of the provided case search filter class
        /// </returns>
        public DataTable SearchProblemsAssignedToUser(SupportCaseSearchParams _filters)
        {
            _filters.SupportTeamsOfSessionUser = null; //not filterable in this case
            _filters.ProblemForRelatedCasesSearch = null; //attribute only needed in related cases Dialog
            _filters.IncludeOnlyAssignedProblems = true;
            _filters.IncludeOnlyEditedProblems = false;
            _filters.IncludeOnlyOwnedByProblems = false;
            _filters.HideClosed = false;
            _filters.IncludeEscalatedProblemsAlways = true;
            _filters.IncludeAssignedProblems = true;
            _filters.Discriminator = "P"; //problem filter
            _filters.KeywordSearchInSolutions = true;

            return problemDAO.SearchProblemsWithFilters(_filters, globalSettings.selectTopNumber);
        }

        /// <summary>
        /// Returns the result of a search with all parameter of the provided case search filter class
        /// by the constraint of this case manager.
        /// </summary>
        /// <param name="_filters">The parameter for the search</param>
        /// <returns>
        /// The result of a search with all parameter of the provided case search filter class
        /// </returns>
        public DataTable SearchProblemsOwnedByUser(SupportCaseSearchParams _filters)
        {
            _filters.SupportTeamsOfSessionUser = null; //not filterable in this case
            _filters.ProblemForRelatedCasesSearch = null; //attribute only needed in related cases Dialog
            _filters.IncludeOnlyAssignedProblems = false;
            _filters.IncludeOnlyEditedProblems = false;
            _filters.IncludeOnlyOwnedByProblems = true;
            _filters.IncludeAssignedProblems = true;
            _filters.Discriminator = "P"; //problem filter
            _filters.OwnerUserFreeTextFilter = string.Empty;
            _filters.KeywordSearchInSolutions = true;

            return problemDAO.SearchProblemsWithFilters(_filters, globalSettings.selectTopNumber);
        }

        #endregion
    }
}
