/*
 * Records a solution for a case or problem. SolveCase marks the case solved with status 1 and a
 * UTC solve time, saves it, and saves the solution and any custom attributes. It then notifies the
 * support teams and, if requested, the customer. Notification failures are caught and logged so
 * the remaining steps still run; a SendNotificationException is thrown at the end only when the
 * case discriminator is "I", and the transaction attribute keeps the saved data from being rolled
 * back by it. The three-argument overload wraps the two-argument one and can move the case on to
 * status 2 afterwards.
 */
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using System.Collections;
using Spring.Transaction.Interceptor;
using log4net;
using System;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Implementation of interface <see cref=" ICaseAndCaseSolutionManager"/>
    /// </summary>
    public class CaseAndCaseSolutionManager : ICaseAndCaseSolutionManager
    {
        protected ICaseWorkflowManager caseWorkflowManager;
        public ICaseWorkflowManager CaseWorkflowManager
        {
            set { caseWorkflowManager = value; }
        }

        private ICaseSolutionManager caseSolutionManager;
        public ICaseSolutionManager CaseSolutionManager
        {
            set { caseSolutionManager = value; }
        }

        private ICustomAttributeGroupManager customAttributeGroupManager;
        public ICustomAttributeGroupManager CustomAttributeGroupManager
        {
            set { customAttributeGroupManager = value; }
        }

        private ICustomAttributeManager customAttributeManager;
        public ICustomAttributeManager CustomAttributeManager
        {
            set { customAttributeManager = value; }
        }

        private IProblemManager problemManager;
        public IProblemManager ProblemManager
        {
            set { problemManager = value; }
        }

        private ICommunicationManager communicationManager;
        public ICommunicationManager CommunicationManager
        {
            set { communicationManager = value; }
        }

        private ICaseHistoryEntryManager caseHistoryEntryManager;
        public ICaseHistoryEntryManager CaseHistoryEntryManager
        {
            set { caseHistoryEntryManager = value; }
        }

        private ICustomAttributeHeaderDAO customAttributeHeaderDAO;
        public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO
        {
            set { customAttributeHeaderDAO = value; }
        }

        

        /// <summary>
        /// SendNotificationException is excluded from rollback, so the saves done before it is
        /// thrown stay committed.
        /// </summary>
        [Transaction(NoRollbackFor = new Type[] { typeof(SendNotificationException) })]
        public virtual void SolveCase(CaseSolution _caseSolution, IList _customAttributes, int _nextStatus)
        {
            #region Allowed nextStatus?

            // Only 1 and 2 are accepted; any other value, e.g. 3, throws before anything is saved
            // or sent.
            if (!_nextStatus.Equals(1) && !_nextStatus.Equals(2))
            {
                throw new ArgumentException("invalid next status " + CaseStatus.getName(_nextStatus) + " passed!");
            }

            #endregion Allowed nextStatus?

            bool notificationProblems = false;

            // The inner call's SendNotificationException is caught here so the status 2 step below
            // still runs; it is raised again at the end.
            try
            {
                SolveCase(_caseSolution, _customAttributes);
            }
            catch (SendNotificationException)
            {
                notificationProblems = true;
            }

            // Status 2 replaces the status 1 the inner call just set, and the case is saved a
            // second time. For a problem, supportCase now refers to the Problem instance the inner
            // call loaded and assigned.
            if (2.Equals(_nextStatus))
            {
                _caseSolution.supportCase.caseStatus = 2;
                caseWorkflowManager.SaveCase(_caseSolution.supportCase);
            }

            // Same rule as in the inner call: only "I" cases pass notification failures on to the
            // caller; all others end after logging.
            if (notificationProblems && _caseSolution.supportCase.discriminator == "I")
            {
                throw new SendNotificationException();
            }
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(CaseAndCaseSolutionManager));

        [Transaction(NoRollbackFor = new Type[] { typeof(SendNotificationException) })]
        public virtual void SolveCase(CaseSolution _caseSolution, IList _customAttributes)
        {
            // The header is ensured only when custom attributes are given, because the
            // SetCustomAttributes call further down needs it.
            if (_customAttributes != null)
            {
                EnsureCaseSolutionCustomAttributeHeaderExists(_caseSolution);
            }

            // For a problem ("P") the record is reloaded by Id, and the loaded instance is changed
            // and saved; the incidents linked to it are updated before the problem itself is
            // saved.
            if (_caseSolution.supportCase.discriminator == "P")
            {
                Problem problem = problemManager.GetProblemById(_caseSolution.supportCase.Id);
                problem.caseStatus = 1;
                problem.dateSolved = DateTime.UtcNow;

                // set messageCustomer for each associated incident and save an entry in the CaseHistory!
                caseWorkflowManager.SetMessageCustomerInAssociatedIncidentsOfProblemAndCreateHistoryEntry(problem);

                problemManager.SaveProblem(problem);
                // Replacing supportCase means the solution is saved, notified and logged against
                // the loaded problem, not the object the caller passed.
                _caseSolution.supportCase = problem;
            }
            else
            {
                // For any other discriminator, the passed case object itself is changed and saved.
                CalsaVel.Domain.Case _case = _caseSolution.supportCase;
                _case.caseStatus = 1;
                _case.dateSolved = DateTime.UtcNow;

                caseWorkflowManager.SaveCase(_case);
            }

            // The solution is saved after its case. The custom attributes below are stored against
            // the solution's Id with owner class "CaseSolution", so they are written only after
            // this save.
            caseSolutionManager.SaveCaseSolution(_caseSolution);

            if (_customAttributes != null)
            {
                customAttributeManager.SetCustomAttributes(_caseSolution.customAttributeHeader, _customAttributes, _caseSolution.Id, "CaseSolution");
            }

            // This flag is separate from the outer overload's and collects failures of both
            // notifications below.
            bool notificationProblems = false;

            try
            {
                // A failure here is logged and does not stop the customer notification below.
                communicationManager.SendNotificationToSupportTeamsAboutAddedCaseSolution(_caseSolution);
            }
            catch (SendNotificationException _e)
            {
                notificationProblems = true;
                log.Error("SendNotificationToSupportTeamsAboutAddedCaseSolution failed during SolveCase", _e);
            }

            // The customer is notified only when the solution asks for it.
            if (_caseSolution.sendToCustomer)
            {
                try
                {                    
                    MessageContainer messageContainerCreated = communicationManager.SendNotificationToCustomerAboutAddedCaseSolution(_caseSolution);
                    
                    // IF
                    //   the response mail communication was successfully triggered and sent
                    // THEN
                    //   Adding a CaseHistoryEntry
                    if (messageContainerCreated != null && messageContainerCreated.messageSent)
                    {
                        // A history entry is added only when a message container came back and
                        // reports messageSent; a null result or an unsent message leaves no entry.
                        caseHistoryEntryManager.CreateCaseHistoryEntryOnAutomaticMailSentToCustomer(
                            _caseSolution.supportCase, messageContainerCreated);
                    }
                }
                catch (SendNotificationException _e)
                {
                    // On failure the flag is cleared and the solution is saved again, so the
                    // stored solution no longer claims it was sent to the customer. Because of
                    // NoRollbackFor, this save survives the later throw.
                    _caseSolution.sendToCustomer = false;
                    caseSolutionManager.SaveCaseSolution(_caseSolution);
                    notificationProblems = true;
                    log.Error("SendNotificationToCustomerAboutAddedCaseSolution failed during SolveCase", _e);
                }
            }

            // A problem ("P") or any other non-"I" case ends without an exception, even if a
            // notification failed.
            if (notificationProblems && _caseSolution.supportCase.discriminator == "I")
            {
                throw new SendNotificationException();
            }
        }

        /// <summary>
        /// Creates a custom attribute header when the solution has none. It takes the default
        /// attribute group for owner class "CaseSolution" and the mandator of the case's support
        /// category. When no default group exists, the EmptyResultDataAccessException is swallowed
        /// and the header stays without a group.
        /// </summary>
        private void EnsureCaseSolutionCustomAttributeHeaderExists(CaseSolution _caseSolution)
        {
            if (_caseSolution.customAttributeHeader == null)
            {
                _caseSolution.customAttributeHeader = new CustomAttributeHeader();

                try
                {
                    _caseSolution.customAttributeHeader.CustomAttributeGroup = customAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass("CaseSolution", _caseSolution.supportCase.supportCategory.mandator);
                }
                catch (Spring.Dao.EmptyResultDataAccessException)
                {
                }
            }

            // The header is saved on every call, whether it was just created or already existed.
            customAttributeHeaderDAO.SaveCustomAttributeHeader(_caseSolution.customAttributeHeader);
        }
    }
}
