using System.Security.Principal;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
    //******
    // USER CONTEXT PROVIDER

    /// <summary>
    ///   This interface declares functionality to get user context information.
    /// </summary>
    public interface IUserContextManager
    {
        #region public properties

        /// <summary>
        /// The user the request acts as; differs from OriginalUser when acting as a substitute.
        /// </summary>
        User CurrentUser { get; set; }
        /// <summary>
        /// The user who actually logged in, kept so the acting identity can be switched back.
        /// </summary>
        User OriginalUser { get; set; }
        IPrincipal CurrentPrincipal { get; }

        #endregion
    }
}
