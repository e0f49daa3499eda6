using System.Data;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Interface ICaseSolutionAndUserListManager
	/// </summary>
    public interface ICaseSolutionAndUserListManager
    {
        /// <summary>
        /// Gets the case solution and user list by case.
        /// </summary>
        /// <param name="_case">The _case.</param>
        /// <returns></returns>
        System.Data.DataTable GetCaseSolutionAndUserListByCase(CalsaVel.Domain.Case _case);
    }
}
