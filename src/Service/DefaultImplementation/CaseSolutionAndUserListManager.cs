/*
 * Returns the solution-and-user list of a case as a DataTable by delegating the whole query to a
 * data accessor, which must be injected through the setter before GetCaseSolutionAndUserListByCase
 * is called.
 */
using System.Data;

using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Summary description for CaseSolutionAndUserListManager.
    /// </summary>
    public class CaseSolutionAndUserListManager : ICaseSolutionAndUserListManager
   {
      public ICaseSolutionAndUserListDAO CaseSolutionAndUserListDAO
      {
         set { caseSolutionAndUserListDAO = value; }
      }

      public DataTable GetCaseSolutionAndUserListByCase(Case _case)
      {
         return caseSolutionAndUserListDAO.LoadCaseSolutionAndUserListByCase(_case);
      }

      private ICaseSolutionAndUserListDAO caseSolutionAndUserListDAO;
   }
}
