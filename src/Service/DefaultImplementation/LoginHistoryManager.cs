using System;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Writes a login history entry (login name, action, UTC time) for every login and logout.
    /// </summary>
    public class LoginHistoryManager : ILoginHistoryManager
    {
        public ILoginHistoryDAO LoginHistoryDAO { get; set; }

        public void CreateLoginHistoryEntry(User _user, string _action)
        {
            LoginHistory loginHistory = new LoginHistory();
            loginHistory.loginName = _user.loginName;
            loginHistory.action = _action;
            loginHistory.dateCreated = DateTime.UtcNow;
            LoginHistoryDAO.SaveLoginHistory(loginHistory);
        }
    }
}
