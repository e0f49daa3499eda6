/*
 * Loads notes, joined with user data and ordered by creation date, for cases and problems. Private
 * notes are included only when the current principal holds the matching comment-display right. The
 * DAO and the user context manager must both be injected before use.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseNoteAndUserListManager : ICaseNoteAndUserListManager
    {
        private ICaseNoteAndUserListDAO caseNoteAndUserListDAO;
        private IUserContextManager userContextManager;

        public ICaseNoteAndUserListDAO CaseNoteAndUserListDAO
        {
            set { this.caseNoteAndUserListDAO = value; }
        }

        public IUserContextManager UserContextManager
        {
            set { this.userContextManager = value; }
        }

        public DataTable GetCaseNoteAndUserListAndOrderByDateCreated(Case _case)
        {
            // A null current principal makes the IsInRole call throw before the DAO is reached.
            return caseNoteAndUserListDAO.LoadCaseNoteAndUserListAndOrderByDateCreated(_case, userContextManager.CurrentPrincipal.IsInRole("Case.Comment.Display.Private"));
        }

        public DataTable GetProblemNoteAndUserListAndOrderByDateCreated(Problem _problem)
        {
            // Problems reuse the case DAO method, gated by the problem-specific right instead of
            // the case right.
            return caseNoteAndUserListDAO.LoadCaseNoteAndUserListAndOrderByDateCreated(_problem, userContextManager.CurrentPrincipal.IsInRole("Problem.Comment.Display.Private"));
        }
    }
}
