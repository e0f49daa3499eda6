using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class LoginHistoryDAO : AbstractDAO, ILoginHistoryDAO
    {
        public void SaveLoginHistory(LoginHistory _loginHistory)
        {
            SaveObject(_loginHistory);
        }
    }
}
