/*
 * Supplies, as a search parameter value, the Id of the current user's company. It returns the long
 * 0L when there is no current user or the user has no company.
 */
using CalsaVel.Service;

namespace CalsaVel.Support
{
    public class CurrentCompanyParameter : ISearchParameter
    {
        public IUserContextManager UserContextManager { get; set;}

        public object GetValue()
        {
            if( UserContextManager.CurrentUser != null && 
                UserContextManager.CurrentUser.company != null)
                return UserContextManager.CurrentUser.company.Id;
            
            return 0L;
        }
    }
}
