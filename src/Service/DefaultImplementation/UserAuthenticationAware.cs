/*
 * Reacts to user login, logout and the closing of all sessions by writing login-history entries.
 * On logout the user's cases, problems and requests for change are first pushed back to their
 * pools, and only then is the logout entry written. If one of those pushes throws, no logout entry
 * is recorded. Closing all sessions writes the logout entry without pushing anything back to a
 * pool. All collaborators are injected through setter properties and must be set before the first
 * event.
 */
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Service.DefaultImplementation
{
    public class UserAuthenticationAware : IUserAuthenticationAware
    {
        #region  Constants

        /// <summary>
        /// The action values passed to CreateLoginHistoryEntry to tell login entries from logout
        /// entries.
        /// </summary>
        protected const string ACTION_LOGIN = "login";
        protected const string ACTION_LOGOUT = "logout";

        #endregion

        #region  IoC fields

        protected ILoginHistoryManager loginHistoryManager;
        private ICaseWorkflowManager caseWorkflowManager;
        private IProblemWorkflowManager problemWorkFlowManager;
        private IRequestForChangeManager requestForChangeManager;

        public ILoginHistoryManager LoginHistoryManager
        {
            set { loginHistoryManager = value; }
        }

        public ICaseWorkflowManager CaseWorkflowManager
        {
            set { this.caseWorkflowManager = value; }
        }

        public IProblemWorkflowManager ProblemWorkflowManager
        {
            set { this.problemWorkFlowManager = value; }
        }

        public IRequestForChangeManager RequestForChangeManager
        {
            set { this.requestForChangeManager = value; }
        }
        #endregion

        /// <summary>
        /// Method executed every time a user logs in.
        /// </summary>
        public virtual void OnLoginUser(User _user)
        {
            loginHistoryManager.CreateLoginHistoryEntry(_user, ACTION_LOGIN);
        }

        /// <summary>
        /// Method executed every time an user logs out.
        /// </summary>
        public virtual void OnLogoutUser(User _user)
        {
            // The pushes run in this order: cases, then problems, then requests for change.
            caseWorkflowManager.PushCasesBackToPoolForUser(_user);
            this.problemWorkFlowManager.PushProblemsBackToPoolForUser(_user);
            this.requestForChangeManager.PushRfCsBackToPoolForUser(_user);
            CreateLogoutHistoryEntry(_user);
        }

        /// <summary>
        /// Method executed every time an administrator closes all user sessions.
        /// </summary>
        public void OnCloseAllUserSessions(User _user)
        {
            CreateLogoutHistoryEntry(_user);
        }

        /// <summary>
        /// Virtual, so a subclass can change how logout is recorded for both OnLogoutUser and
        /// OnCloseAllUserSessions.
        /// </summary>
        protected virtual void CreateLogoutHistoryEntry(User _user)
        {
            loginHistoryManager.CreateLoginHistoryEntry(_user, ACTION_LOGOUT);
        }
    }
}
