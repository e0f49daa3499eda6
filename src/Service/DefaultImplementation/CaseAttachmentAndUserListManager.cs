/*
 * Loads attachment lists, joined with user data, for cases and problems as DataTables. On each
 * call, the current principal's role decides whether private attachments are included. The DAO and
 * the user context manager come in through write-only setters and must both be set before use.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseAttachmentAndUserListManager : ICaseAttachmentAndUserListManager
    {
        private ICaseAttachmentAndUserListDAO caseAttachmentAndUserListDAO;
        private IUserContextManager userContextManager;

        public ICaseAttachmentAndUserListDAO CaseAttachmentAndUserListDAO
        {
            set { this.caseAttachmentAndUserListDAO = value; }
        }

        public IUserContextManager UserContextManager
        {
            set { this.userContextManager = value; }
        }


        public DataTable GetCaseAttachmentAndUserList(Case _case, string _sortColumn, string _sortOrder)
        {
            // The IsInRole result is the DAO's flag for including private attachments; the sort
            // column and sort order go through unchanged.
            return caseAttachmentAndUserListDAO.LoadCaseAttachmentAndUserList(_case, userContextManager.CurrentPrincipal.IsInRole("Case.Attachment.Display.Private"), _sortColumn, _sortOrder);
        }

        public DataTable GetProblemAttachmentAndUserList(Problem _problem, string _sortColumn, string _sortOrder)
        {
            // Problems reuse the same DAO method but are checked against the problem-specific
            // right instead of the case right.
            return caseAttachmentAndUserListDAO.LoadCaseAttachmentAndUserList(_problem, userContextManager.CurrentPrincipal.IsInRole("Problem.Attachment.Display.Private"), _sortColumn, _sortOrder);
        }
    }
}
