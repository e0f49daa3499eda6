using System.Collections;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Interface ICaseAndCaseSolutionManager
	/// </summary>
    public interface ICaseAndCaseSolutionManager
    {
        /// <summary>
        /// Solves the current case
        /// </summary>
        /// <param name="_caseSolution">The _case solution.</param>
        /// <param name="_customAttributes">The _custom attributes.</param>
        /// <param name="_nextStatus">The _next status.</param>
        void SolveCase(CalsaVel.Domain.CaseSolution _caseSolution, System.Collections.IList _customAttributes, int _nextStatus);

        /// <summary>
        /// Sets the status of the given case to solved.
        /// </summary>
        /// <param name="_caseSolution">The _case solution.</param>
        /// <param name="_customAttributes">The _custom attributes.</param>
        void SolveCase(CalsaVel.Domain.CaseSolution _caseSolution, System.Collections.IList _customAttributes);
   }
}
