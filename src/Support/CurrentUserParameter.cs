/*
 * Supplies, as a search parameter value, the current user's Id, or the long 0L when no user is set
 * in the context.
 */
using CalsaVel.Service;

namespace CalsaVel.Support
{
    public class CurrentUserParameter : ISearchParameter
    {
        public IUserContextManager UserContextManager { get; set;}

        public object GetValue()
        {
            if( UserContextManager.CurrentUser != null )
                return UserContextManager.CurrentUser.Id;
            
            return 0L;
        }
    }
}
