/*
 * Returns a case's history entries, joined with user data and ordered by creation date, as a
 * DataTable. It does this by forwarding to the injected DAO, which must be set before the call.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseHistoryEntryAndUserListManager : ICaseHistoryEntryAndUserListManager
    {
        private ICaseHistoryEntryAndUserListDAO caseHistoryEntryAndUserListDAO;

        public ICaseHistoryEntryAndUserListDAO CaseHistoryEntryAndUserListDAO
        {
            set { this.caseHistoryEntryAndUserListDAO = value; }
        }

        public DataTable GetCaseHistoryEntryAndUserListAndOrderByDateCreated(Case _case)
        {
            return this.caseHistoryEntryAndUserListDAO.LoadCaseHistoryEntryAndUserListAndOrderByDateCreated(_case);
        }
    }
}
