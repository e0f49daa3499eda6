/*
 * Lists the case types related to one Problem as an untyped IList.
 */
namespace CalsaVel.Data
{
    public interface ICaseTypeDAO
    {

        System.Collections.IList LoadCaseTypesByProblem(Domain.Problem _problem);
    }
}
