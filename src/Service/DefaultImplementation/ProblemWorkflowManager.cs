/*
 * Decides which follow-up actions the current user may take on a problem, and carries out the
 * problem's state changes and an external ticket update. All collaborators are setter-injected
 * managers and DAOs, and each must be set before the methods that use it run. The user context
 * supplies the current user, its role's mandator and the principal whose role checks gate each
 * action. GetFollowUpActions filters by mandator, read-only mode and ownership, then hands off to
 * AddActionsByStatus, which switches on the numeric caseStatus. The workflow methods set
 * caseStatus and dates, save through the problem manager, then update associated incidents and
 * history entries through the case workflow and history managers.
 */
#region Usings

using System;
using System.Collections;
using System.Security.Principal;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using log4net;
using Spring.Dao;
using Spring.Transaction.Interceptor;
using Spring.Data.Common;
using System.Collections.Generic;

#endregion

namespace CalsaVel.Service.DefaultImplementation
{
    public class ProblemWorkflowManager : IProblemWorkflowManager
    {
        #region Declarations
        /// <summary>
        /// Static logger written to only by PushProblemsBackToPoolForUser; UpdateTicket logs
        /// through the log instance its caller passes in.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ProblemWorkflowManager));
        private IGlobalSettings globalSettings;
        private ICaseAndCaseTypeRelationManager caseAndCaseTypeRelationManager;
        private ICaseEscalationManager caseEscalationManager;
        private ICaseHistoryEntryManager caseHistoryEntryManager;
        private ICaseManager caseManager;
        private ICaseNoteManager caseNoteManager;
        private ICaseWorkflowManager caseWorkflowManager;
        private ICommunicationManager communicationManager;
        private IConfigurationItemManager configurationItemManager;
        private ICustomAttributeGroupManager customAttributeGroupManager;
        private ICustomAttributeManager customAttributeManager;
        private IEightDReportManager eightDReportManager;
        private IKnowledgeBaseArticleManager knowledgeBaseArticleManager;
        private IProblemManager problemManager;
        private IProblemDAO problemDAO;
        private IRequestForChangeManager requestForChangeManager;
        /// <summary>
        /// Protected, unlike the other collaborator fields, so derived classes can also read the
        /// current user and principal.
        /// </summary>
        protected IUserContextManager userContextManager;
        private IUserManager userManager;
        private ISupportCaseConfigurationItemManager supportCaseConfigurationItemManager;
        private ICustomAttributeHeaderDAO customAttributeHeaderDAO;
        #endregion

        #region set - Properties
        /// <summary>
        /// These properties are write-only injection points with no getters, so each field can be
        /// read only inside this class, or for userContextManager also in subclasses.
        /// </summary>
        public IGlobalSettings GlobalSettings
        {
            set { globalSettings = value; }
        }

        public ICaseAndCaseTypeRelationManager CaseAndCaseTypeRelationManager
        {
            set { caseAndCaseTypeRelationManager = value; }
        }

        public ICaseEscalationManager CaseEscalationManager
        {
            set { caseEscalationManager = value; }
        }
        public ICaseHistoryEntryManager CaseHistoryEntryManager
        {
            set { caseHistoryEntryManager = value; }
        }
        public ICaseManager CaseManager
        {
            set { caseManager = value; }
        }

        public ICaseNoteManager CaseNoteManager
        {
            set { caseNoteManager = value; }
        }

        public ICaseWorkflowManager CaseWorkflowManager
        {
            set { caseWorkflowManager = value; }
        }

        public ICommunicationManager CommunicationManager
        {
            set { communicationManager = value; }
        }

        public IConfigurationItemManager ConfigurationItemManager
        {
            set { configurationItemManager = value; }
        }
        public ICustomAttributeGroupManager CustomAttributeGroupManager
        {
            set { customAttributeGroupManager = value; }
        }

        public ICustomAttributeManager CustomAttributeManager
        {
            set { customAttributeManager = value; }
        }
        public IEightDReportManager EightDReportManager
        {
            set { eightDReportManager = value; }
        }
        public IKnowledgeBaseArticleManager KnowledgeBaseArticleManager
        {
            set { knowledgeBaseArticleManager = value; }
        }
        public IProblemManager ProblemManager
        {
            set { problemManager = value; }
        }
        public IProblemDAO ProblemDAO
        {
            set { problemDAO = value; }
        }
        public IRequestForChangeManager RequestForChangeManager
        {
            set { requestForChangeManager = value; }
        }
        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }
        public IUserManager UserManager
        {
            set { userManager = value; }
        }
        public ISupportCaseConfigurationItemManager SupportCaseConfigurationItemManager
        {
            set { supportCaseConfigurationItemManager = value; }
        }
        public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO
        {
            set { customAttributeHeaderDAO = value; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Builds the ordered list of action names offered for _problem. CancelAction always comes
        /// first, and a null problem returns only that entry. A problem outside the current role's
        /// mandator also returns only CancelAction. In read-only mode the only possible extra entry
        /// is AssignToMeFromReadOnly; otherwise status actions are added only when the problem has
        /// configuration items or is not yet persisted.
        /// </summary>
        public virtual IList GetFollowUpActions(Problem _problem, bool _openReadOnly, bool _currentProblemHasCIs)
		{
            IList followUpActions = new ArrayList();
            followUpActions.Add("CancelAction");
            
            if (_problem != null)
            {
                // Needs a non-null CurrentUser; a problem with no user is never counted as owned.
                bool isProblemOwner = _problem.user != null && _problem.user.Id == userContextManager.CurrentUser.Id;
                // A problem without a support category counts as belonging to every mandator;
                // otherwise its category's mandator must match the mandator of the current user's
                // current role.
                bool problemIsInUserMandator = _problem.supportCategory == null || _problem.supportCategory.mandator.Id == (userContextManager.CurrentUser.currentRole.mandator.Id);

                if (problemIsInUserMandator)
                {
                    if (_openReadOnly)
                    {
                        bool noUser = _problem.user == null;
                        // True only for a problem assigned to someone other than the current user.
                        bool noOwner = _problem.user != null && !(_problem.user.Id == userContextManager.CurrentUser.Id);
                        bool canAssign = userContextManager.CurrentPrincipal.IsInRole("Problem.Assign");
                        bool canTakeover = userContextManager.CurrentPrincipal.IsInRole("Problem.Assign.Takeover");

                        // && binds tighter than ||, so this reads (unassigned and may assign) or
                        // owner or (owned by another and may take over). Example: a problem owned
                        // by another user, viewed by someone holding only Problem.Assign, gives
                        // false, true-only-for-noOwner but no takeover role, so no action is
                        // added.
                        if (noUser && canAssign != false || isProblemOwner || noOwner && canTakeover != false)
                        {
                            followUpActions.Add("AssignToMeFromReadOnly");
                        }
                    }
                    else
                    {
                        // A persisted problem without configuration items gets nothing beyond
                        // CancelAction; an unsaved problem passes whatever _currentProblemHasCIs
                        // says.
                        if (_currentProblemHasCIs || !_problem.isPersistent())
                        {
                            if (isProblemOwner)
                            {
                                // PushToPoolAction needs both ownership and configuration items,
                                // so an unsaved owned problem without items does not get it.
                                if(_currentProblemHasCIs)
                                    followUpActions.Add("PushToPoolAction");
                            }

                            // Status actions are appended after the optional PushToPoolAction,
                            // giving the order Cancel, PushToPool, then status actions.
                            AddActionsByStatus(followUpActions, _problem);
                        }
                    }
                }
            }

            return followUpActions;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Appends the actions for _problem.caseStatus, each gated by a role of the current
        /// principal. Handled statuses are -1, 0, 1, 2, 3, 5, 6 and 7; status 5 adds nothing and
        /// any other value throws.
        /// </summary>
        private void AddActionsByStatus(IList _followUpActions, Problem _problem)
        {
            IPrincipal currentPrincipal = userContextManager.CurrentPrincipal;
            bool isPartOfRequestForChange = false;

            // The request-for-change count is fetched only for statuses 1, 2 and 6, the only cases
            // that read isPartOfRequestForChange; there it withholds CloseProblemAction while any
            // unclosed request for change references the problem.
            if (_problem.caseStatus == 1 || _problem.caseStatus == 2 ||
                _problem.caseStatus == 6)
            {
                isPartOfRequestForChange = requestForChangeManager.GetNumberUnclosedRequestsForChangeByProblem(_problem) > 0;
            }

            switch (_problem.caseStatus)
            {
                // Status -1 can only gain SaveAndAssignToMeAction, and only with the
                // Problem.Assign role.
                case -1:
                    if (!currentPrincipal.IsInRole("Problem.Assign"))
                        break;
                    _followUpActions.Add("SaveAndAssignToMeAction");
                    break;
                case 0:
                    if (currentPrincipal.IsInRole("Problem.Assign"))
                        _followUpActions.Add("SaveAndAssignToMeAction");

                    // An unsaved problem in status 0 stops here, so at most
                    // SaveAndAssignToMeAction is added for it.
                    if (!_problem.isPersistent())
                        break;

                    if (currentPrincipal.IsInRole("Problem.SendEmail"))
                        _followUpActions.Add("SendEmailAction");

                    if (currentPrincipal.IsInRole("Problem.Create"))
                        _followUpActions.Add("CreateProblemAction");

                    if (currentPrincipal.IsInRole("Problem.Solve"))
                        _followUpActions.Add("SolveProblemAction");

                    if (currentPrincipal.IsInRole("Problem.Reject"))
                        _followUpActions.Add("RejectProblemAction");

                    if (currentPrincipal.IsInRole("Problem.MarkAsDuplicate"))
                        _followUpActions.Add("MarkProblemAsDuplicateAction");

                    if (currentPrincipal.IsInRole("Problem.ManageRelations"))
                        _followUpActions.Add("ManageProblemRelations");

                    // Status 0 offers SuspendEscalationAction and status 7 offers
                    // ResumeEscalationAction under the same role, matching SuspendProblem setting
                    // 7 and ResumeProblem setting 0.
                    if (currentPrincipal.IsInRole("Problem.Escalation.Toggle"))
                        _followUpActions.Add("SuspendEscalationAction");

                    if (currentPrincipal.IsInRole("KBA.Create"))
                        _followUpActions.Add("CreateKBAFromProblemAction");

                    if (currentPrincipal.IsInRole("Case.FinishDate.Set"))
                        _followUpActions.Add("SetDateConsideredFinished");

                    // The 8D report lookup runs only after the role check passes, because &&
                    // short-circuits; the action appears only while no report exists for this
                    // problem's Id.
                    if (currentPrincipal.IsInRole("8DReport.Problem.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_problem.Id))
                    {
                        _followUpActions.Add("CreateEightDReportAction");
                    }
                    break;
                // Status 7 offers the same actions as a persisted status 0 problem, except that
                // ResumeEscalationAction replaces SuspendEscalationAction and no persistence check
                // is made.
                case 7:
                    if (currentPrincipal.IsInRole("Problem.Assign"))
                        _followUpActions.Add("SaveAndAssignToMeAction");

                    if (currentPrincipal.IsInRole("Problem.SendEmail"))
                        _followUpActions.Add("SendEmailAction");

                    if (currentPrincipal.IsInRole("Problem.Create"))
                        _followUpActions.Add("CreateProblemAction");

                    if (currentPrincipal.IsInRole("Problem.Solve"))
                        _followUpActions.Add("SolveProblemAction");

                    if (currentPrincipal.IsInRole("Problem.Reject"))
                        _followUpActions.Add("RejectProblemAction");

                    if (currentPrincipal.IsInRole("Problem.MarkAsDuplicate"))
                        _followUpActions.Add("MarkProblemAsDuplicateAction");

                    if (currentPrincipal.IsInRole("Problem.ManageRelations"))
                        _followUpActions.Add("ManageProblemRelations");

                    if (currentPrincipal.IsInRole("Problem.Escalation.Toggle"))
                        _followUpActions.Add("ResumeEscalationAction");

                    if (currentPrincipal.IsInRole("KBA.Create"))
                        _followUpActions.Add("CreateKBAFromProblemAction");

                    if (currentPrincipal.IsInRole("Case.FinishDate.Set"))
                        _followUpActions.Add("SetDateConsideredFinished");

                    if (currentPrincipal.IsInRole("8DReport.Problem.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_problem.Id))
                    {
                        _followUpActions.Add("CreateEightDReportAction");
                    }
                    break;
                // Status 1 equals status 2 plus ReopenProblemAction; neither offers solve, reject
                // or escalation actions.
                case 1:
                    if (currentPrincipal.IsInRole("Problem.Assign"))
                        _followUpActions.Add("SaveAndAssignToMeAction");

                    if (currentPrincipal.IsInRole("Problem.SendEmail"))
                        _followUpActions.Add("SendEmailAction");

                    if (currentPrincipal.IsInRole("Problem.Create"))
                        _followUpActions.Add("CreateProblemAction");

                    if (currentPrincipal.IsInRole("Problem.Reopen"))
                        _followUpActions.Add("ReopenProblemAction");

                    if (currentPrincipal.IsInRole("Problem.Close") && !isPartOfRequestForChange)
                    {
                        _followUpActions.Add("CloseProblemAction");
                    }

                    if (currentPrincipal.IsInRole("Problem.MarkAsDuplicate"))
                        _followUpActions.Add("MarkProblemAsDuplicateAction");

                    if (currentPrincipal.IsInRole("Problem.ManageRelations"))
                        _followUpActions.Add("ManageProblemRelations");

                    if (currentPrincipal.IsInRole("KBA.Create"))
                        _followUpActions.Add("CreateKBAFromProblemAction");

                    if (currentPrincipal.IsInRole("Case.FinishDate.Set"))
                        _followUpActions.Add("SetDateConsideredFinished");

                    if (currentPrincipal.IsInRole("8DReport.Problem.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_problem.Id))
                    {
                        _followUpActions.Add("CreateEightDReportAction");
                    }
                    break;
                case 2:
                    if (currentPrincipal.IsInRole("Problem.Assign"))
                        _followUpActions.Add("SaveAndAssignToMeAction");

                    if (currentPrincipal.IsInRole("Problem.SendEmail"))
                        _followUpActions.Add("SendEmailAction");

                    if (currentPrincipal.IsInRole("Problem.Create"))
                        _followUpActions.Add("CreateProblemAction");

                    if (currentPrincipal.IsInRole("Problem.Close") && !isPartOfRequestForChange)
                    {
                        _followUpActions.Add("CloseProblemAction");
                    }

                    if (currentPrincipal.IsInRole("Problem.MarkAsDuplicate"))
                        _followUpActions.Add("MarkProblemAsDuplicateAction");

                    if (currentPrincipal.IsInRole("Problem.ManageRelations"))
                        _followUpActions.Add("ManageProblemRelations");

                    if (currentPrincipal.IsInRole("KBA.Create"))
                        _followUpActions.Add("CreateKBAFromProblemAction");

                    if (currentPrincipal.IsInRole("Case.FinishDate.Set"))
                        _followUpActions.Add("SetDateConsideredFinished");

                    if (currentPrincipal.IsInRole("8DReport.Problem.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_problem.Id))
                    {
                        _followUpActions.Add("CreateEightDReportAction");
                    }
                    break;
                // Status 6, which RejectProblem sets, offers reopen, close, duplicate, relation
                // and 8D actions but no assign, email or create actions.
                case 6:
                    if (currentPrincipal.IsInRole("Problem.Reopen"))
                        _followUpActions.Add("ReopenProblemAction");

                    if (currentPrincipal.IsInRole("Problem.Close") && !isPartOfRequestForChange)
                    {
                        _followUpActions.Add("CloseProblemAction");
                    }

                    if (currentPrincipal.IsInRole("Problem.MarkAsDuplicate"))
                        _followUpActions.Add("MarkProblemAsDuplicateAction");

                    if (currentPrincipal.IsInRole("Problem.ManageRelations"))
                        _followUpActions.Add("ManageProblemRelations");

                    if (currentPrincipal.IsInRole("8DReport.Problem.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_problem.Id))
                    {
                        _followUpActions.Add("CreateEightDReportAction");
                    }
                    break;
                // Status 3, which CloseProblem sets, offers no close or assign action, but still
                // allows creating a problem and a knowledge base article.
                case 3:
                    if (currentPrincipal.IsInRole("Problem.Reopen"))
                        _followUpActions.Add("ReopenProblemAction");

                    if (currentPrincipal.IsInRole("Problem.Create"))
                        _followUpActions.Add("CreateProblemAction");

                    if (currentPrincipal.IsInRole("KBA.Create"))
                        _followUpActions.Add("CreateKBAFromProblemAction");

                    if (currentPrincipal.IsInRole("Problem.MarkAsDuplicate"))
                        _followUpActions.Add("MarkProblemAsDuplicateAction");

                    if (currentPrincipal.IsInRole("Problem.ManageRelations"))
                        _followUpActions.Add("ManageProblemRelations");

                    if (currentPrincipal.IsInRole("8DReport.Problem.Create") && !eightDReportManager.CheckIfEightDReportForCaseIsAvailable(_problem.Id))
                    {
                        _followUpActions.Add("CreateEightDReportAction");
                    }
                    break;
                // Status 5, which DeleteProblem sets, adds nothing to the list the caller has
                // built.
                case 5:
                    break;
                default:
                    // Any unhandled status throws a plain Exception, so GetFollowUpActions fails
                    // instead of returning a partial list.
                    throw new Exception("An unknown ProblemStatus was supplied for Problem with id: " + _problem.Id +
                                        " and ProblemStatus: " + _problem.caseStatus);

            }
        }

        /// <summary>
        /// Saves the problem before the case note; Spring's TransactionAttribute marks the method
        /// for declarative transactions, so through the transaction proxy both saves commit or roll
        /// back together.
        /// </summary>
        [TransactionAttribute]
        public void SaveProblemAndCaseNote(Problem _problem, CaseNote _caseNote)
        {
            problemManager.SaveProblem(_problem);
            caseNoteManager.SaveCaseNote(_caseNote);
        }

        [TransactionAttribute]
        public void AddCaseNoteToProblem(long _problemId, CaseNote _caseNote)
        {
            // The problem loaded by Id must exist, since its user is read next; the note is linked
            // to it before either save.
            Problem problem = problemManager.GetProblemById(_problemId);
            _caseNote.supportCase = problem;

            // An unassigned problem is saved together with the note; for an assigned one only the
            // note is stored.
            if(problem.user == null)
            {
                SaveProblemAndCaseNote(problem , _caseNote);
            }
            else
            {
                caseNoteManager.SaveCaseNote(_caseNote);
            }
        }

        [TransactionAttribute]
        public void CloseProblem(Problem _problem, string _historyEntryReason)
        {
            // The current user is read up front because its current role's mandator later decides
            // whether incident escalations are resumed.
            User user = userContextManager.CurrentUser;

            // Status 3 and a UTC close date are set and saved first; knowledge base articles of
            // the case and associated incidents are processed afterwards.
            _problem.caseStatus = 3;
            _problem.dateClosed = DateTime.UtcNow;
            problemManager.SaveProblem(_problem);

            knowledgeBaseArticleManager.CloseKnowledgeBaseArticlesOfCase(_problem);
            caseWorkflowManager.SetMessageCustomerInAssociatedIncidentsOfProblemAndCreateHistoryEntry(_problem);

            if(user.currentRole.mandator.ResumeEscalationByClosingProblems)
            {
                // Searches with discriminator "I", the same value SaveProblemWorkflow uses for
                // incident callers, and passes the result to ResumeEscalationForIncidents.
                var dataSearchResult = caseManager.SearchDuplicateSupportCases(user, null, true, _problem, "I", string.Empty, string.Empty);
                caseWorkflowManager.ResumeEscalationForIncidents(dataSearchResult, null);
            }
        }

        [TransactionAttribute]
        public void RejectProblem(Problem _problem, string _reason)
        {
            // Every associated incident is reset before the problem itself changes; list entries
            // that are not Case objects are skipped.
            IList incidentList = problemManager.GetAssociatedIncidentsByProblem(_problem);

            for (int i = 0; i < incidentList.Count; i++)
            {
                Case incident = incidentList[i] as Case;

                if (incident != null)
                {
                    // Each incident returns to status 0 with escalation restarted at the current
                    // UTC time. Close, finish and first-response dates are cleared to
                    // DateTime.MinValue, the overdue flag and escalation level are reset, and then
                    // escalation dates are recomputed with the global working-times setting.
                    incident.caseStatus = 0;
                    incident.dateEscalationStart = DateTime.UtcNow;
                    incident.dateLastChanged = DateTime.UtcNow;

                    incident.dateClosed = DateTime.MinValue;
                    incident.dateConsideredFinished = DateTime.MinValue;
                    incident.dateFirstResponse = DateTime.MinValue;

                    incident.isOverdue = false;
                    incident.escalationLevel = 0;

                    caseEscalationManager.UpdateCaseEscalationDates(incident, globalSettings.enableWorkingTimes);
                    caseWorkflowManager.SaveCase(incident);
                    // A rejection history entry with the same reason is written for each reset
                    // incident and once more for the problem at the end.
                    caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseRejected(incident, _reason);
                }
            }

            // The problem is unassigned and moved to status 6 only after the incident loop, and is
            // saved before its own history entry is written.
            _problem.user = null;

            _problem.caseStatus = 6;
            problemManager.SaveProblem(_problem);

            caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseRejected(_problem, _reason);
            caseWorkflowManager.SetMessageCustomerInAssociatedIncidentsOfProblemAndCreateHistoryEntry(_problem);
        }

        [TransactionAttribute]
        public void ResumeProblem(Problem _currentProblem)
        {
            // Sets status 0 before recomputing escalation dates on resume and then saves; this
            // reverses the 7 that SuspendProblem sets.
            _currentProblem.caseStatus = 0;
            caseEscalationManager.UpdateCaseEscalationDatesOnResume(_currentProblem, globalSettings.enableWorkingTimes);
            problemManager.SaveProblem(_currentProblem);

            caseWorkflowManager.SetMessageCustomerInAssociatedIncidentsOfProblemAndCreateHistoryEntry(_currentProblem);
        }

        [TransactionAttribute]
        public void SuspendProblem(Problem _currentProblem)
        {
            // Only the status changes here; escalation dates are left alone until ResumeProblem
            // recomputes them.
            _currentProblem.caseStatus = 7;
            problemManager.SaveProblem(_currentProblem);

            caseWorkflowManager.SetMessageCustomerInAssociatedIncidentsOfProblemAndCreateHistoryEntry(_currentProblem);
        }

        /// <summary>
        /// Reopening assigns the problem to the current user and restarts escalation, with the same
        /// field resets RejectProblem applies to incidents.
        /// </summary>
        public void ReopenProblem(Problem _currentProblem)
        {
            _currentProblem.caseStatus = 0;
            _currentProblem.user = userContextManager.CurrentUser;
            
            _currentProblem.dateLastChanged = DateTime.UtcNow;
            // Escalation start reuses the dateLastChanged timestamp, so both fields hold the
            // identical value.
            _currentProblem.dateEscalationStart = _currentProblem.dateLastChanged;
            _currentProblem.dateClosed = DateTime.MinValue;
            _currentProblem.dateConsideredFinished = DateTime.MinValue;
            _currentProblem.dateFirstResponse = DateTime.MinValue;

            _currentProblem.isOverdue = false;
            _currentProblem.escalationLevel = 0;

            caseEscalationManager.UpdateCaseEscalationDates(_currentProblem, globalSettings.enableWorkingTimes);
            problemManager.SaveProblem(_currentProblem);

            caseWorkflowManager.SetMessageCustomerInAssociatedIncidentsOfProblemAndCreateHistoryEntry(_currentProblem);
        }

        /// <summary>
        /// Unassigns every problem the DAO returns for _user, saving each one on its own, then logs
        /// the count with the user's login name; an empty result only logs 0.
        /// </summary>
        public void PushProblemsBackToPoolForUser(User _user)
        {
            IList problems = problemDAO.LoadProblemsByAssignedUser(_user);

            for (int i = 0; i < problems.Count; i++)
            {
                // The cast throws InvalidCastException if the DAO list holds anything other than
                // Problem instances.
                Problem problem = (Problem)problems[i];
                problem.user = null;
                problemManager.SaveProblem(problem);
            }

            log.Info("Pushed " + problems.Count + " problems of user " + _user.loginName + " back to pool!");
        }

        /// <summary>
        /// Saves a problem with its custom attributes, replaces its case type relations and links
        /// it to the case it was created from. Custom attributes are handled only for a non-empty
        /// list, before the problem save. _caseTypeBoIds must be non-null; an empty array leaves
        /// the problem with no case type relations.
        /// </summary>
        [TransactionAttribute]
        public void SaveProblemWorkflow(Problem _problem, string[] _caseTypeBoIds, Case _callerCase, string _associatedCaseMessagedHistoryEntryReason, IList _customAttributes)
        {
            if (_customAttributes != null && _customAttributes.Count > 0)
            {
                EnsureProblemAttributeHeader(_problem);
                customAttributeManager.SetCustomAttributes(_problem.customAttributeHeader, _customAttributes, _problem.Id, "Problem");
            }

            problemManager.SaveProblem(_problem);

            // Relations are rebuilt from scratch: all existing ones are deleted, then one insert
            // runs per id, so an id repeated in the array is inserted twice.
            caseAndCaseTypeRelationManager.DeleteAllCaseTypeRelationsByCase(_problem);

            for (int i = 0; i < _caseTypeBoIds.Length; i++)
            {
                caseAndCaseTypeRelationManager.InsertCaseAndCaseTypeRelationByCaseTypeBoId(_problem, _caseTypeBoIds[i]);
            }

            // Only a persisted caller case is linked. An incident ("I") is linked only when no
            // relation exists yet; it is then sent to the lowest support level and its
            // configuration items are copied to the problem. A problem ("P") caller gets a case
            // relation instead. An incident that already has a relation matches neither branch and
            // nothing happens.
            if (_callerCase != null && _callerCase.isPersistent())
            {
                if (_callerCase.discriminator.Equals("I") &&
                    caseManager.GetNumberOfExistingRelations(_problem, _callerCase) == 0)
                {
                    caseManager.AddProblemIncidentRelation(_problem, _callerCase);
                    caseWorkflowManager.SendCaseToLowestSupportLevel(_callerCase);

                    IList configItems = configurationItemManager.GetConfigurationItemsOfCase(_callerCase);
                    for (int i = 0; i < configItems.Count; i++)
                    {
                        ConfigurationItem currentCi = (ConfigurationItem)configItems[i];
                        // One SupportCaseConfigurationItem is saved for each configuration item of
                        // the incident, pairing that item with this problem.
                        SupportCaseConfigurationItem sccConnector = new SupportCaseConfigurationItem();
                        sccConnector.ConfigurationItem = currentCi;
                        sccConnector.SupportCase = _problem;
                        supportCaseConfigurationItemManager.Save(sccConnector);
                    }
                }
                else if (_callerCase.discriminator.Equals("P"))
                {
                    problemManager.AddCaseCaseRelation(_problem, _callerCase, 0);
                }
            }
        }

        /// <summary>
        /// Creates a header when the problem has none and attaches the default attribute group for
        /// "Problem" and its support category. If no default group exists, the
        /// EmptyResultDataAccessException is swallowed and the header is kept without a group. The
        /// header is saved in every case, new or existing.
        /// </summary>
        private void EnsureProblemAttributeHeader(Problem _problem)
        {
            if (_problem.customAttributeHeader == null)
            {
                _problem.customAttributeHeader = new CustomAttributeHeader();
                try
                {
                    _problem.customAttributeHeader.CustomAttributeGroup = customAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClassOrCategory("Problem", _problem.supportCategory);
                }
                catch (EmptyResultDataAccessException) { }
            }
            customAttributeHeaderDAO.SaveCustomAttributeHeader(_problem.customAttributeHeader);
        }

        /// <summary>
        /// Deletion only sets status 5 and clears the user before saving; the problem is not
        /// removed, and AddActionsByStatus adds nothing for status 5.
        /// </summary>
        public void DeleteProblem(Problem _problem)
        {
            _problem.caseStatus = 5;
            _problem.user = null;
            problemManager.SaveProblem(_problem);
        }

        /// <summary>
        /// Applies an external ticket update to the problem whose Id is _referenceKey and returns
        /// an error message that is empty on success. A key that fails to convert or load is logged
        /// to _log and reported. An assigned problem is left untouched and yields a retry message.
        /// </summary>
        [TransactionAttribute]
        public String UpdateTicket(string _referenceKey, string _tkCaseId, string _externalTicketId2,
            string _thActionLog,
            string _tkStatus, string _riFlagNotification, string _gPriority, string _syLastModifiedDate, ILog _log)
        {
            string errorMessage = string.Empty;

            Problem problem = null;
            try
            {
                // Convert.ToInt64 throws on a non-numeric key, and that exception, like a failed
                // load, is caught below; a null key converts to 0 and is passed on to the load.
                problem = problemManager.GetProblemById(Convert.ToInt64(_referenceKey));
            }
            catch (Exception ex)
            {
                errorMessage = "Error loading Problem with _referenceKey + '" + _referenceKey + "'";
                _log.Error(errorMessage, ex);
            }

            if (problem != null && errorMessage.Equals(string.Empty))
            {
                // Only an unassigned problem is updated; a problem with a user is treated as being
                // edited. _thActionLog and _tkStatus must be non-null, since they are trimmed.
                if (problem.user == null)
                {
                    // update problem
                    problem.ExternalActionLog = _thActionLog.Trim();
                    // The previous status is kept so that after the save the code can decide
                    // whether to notify the owner.
                    String oldExternalLastStatus = problem.ExternalLastStatus;
                    problem.ExternalLastStatus = _tkStatus.Trim();

                    problem.ExternalTicketId2 = _externalTicketId2;
                    

                    // add casehistory entry

                    DateTime syLastModifiedDate = Convert.ToDateTime(_syLastModifiedDate);

                    // The history entry is dated with the external modification time, which
                    // Convert.ToDateTime parses with the current culture. It is attributed to the
                    // web service user. A date that cannot be parsed throws outside any catch, so
                    // it is not turned into an error message.
                    CaseHistoryEntry cHE = new CaseHistoryEntry();
                    cHE.dateCreated = syLastModifiedDate;
                    cHE.supportCase = problem;
                    cHE.user = userManager.GetWebServicePersonifiedUser();
                    cHE.changeText = "CaseHistory.Webservice.Remedy.Problem.Update";
                    cHE.field = "CaseHistory.Webservice.Remedy.Problem";

                    // Problem and history entry are saved before the notification. A
                    // SendNotificationException is logged and swallowed, leaving the saves in
                    // place; other exceptions propagate.
                    problemManager.SaveProblem(problem);
                    caseHistoryEntryManager.SaveCaseHistoryEntry(cHE);

                    // The owner is notified only when the trimmed new status differs from the
                    // stored one. For example, a stored "Open" and an incoming " Open " count as
                    // unchanged, while a previous null status always triggers a notification.
                    if (!problem.ExternalLastStatus.Equals(oldExternalLastStatus))
                    {
                        try
                        {
                            communicationManager.SendNotificationToProblemOwnerAboutExternalStatusChange(problem);
                        }
                        catch (SendNotificationException ex)
                        {
                            _log.Error("SendNotificationToProblemOwnerAboutExternalStatusChange failed during UpdateTicket", ex);
                        }
                    }
                }
                else
                {
                    errorMessage = "Problem is being edited at the moment and therefore cannot be updated. Please try again later.";
                }
            }

            return errorMessage;
        }
        #endregion
    }
}
