/*
 * Declares one query that returns a problem's case types as a non-generic IList.
 */
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// ICaseTypeManager Interface
    /// </summary>
    public interface ICaseTypeManager
    {
        System.Collections.IList GetCaseTypesByProblem(CalsaVel.Domain.Problem _problem);
    }
}
