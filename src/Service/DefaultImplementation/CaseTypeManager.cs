/*
 * Returns the case types of a problem by delegating to the injected data-access object, which must
 * be set through the write-only property before use because the field starts null.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Service.DefaultImplementation
{
	public class CaseTypeManager : ICaseTypeManager
	{
		#region Private Members
		private ICaseTypeDAO caseTypeDAO = null;
		#endregion Private Members

		#region Public Setters

		public ICaseTypeDAO CaseTypeDAO { set { caseTypeDAO = value; } }
		#endregion Public Setters


		#region ICaseTypeManager Members
		#region Public Methods

		public IList GetCaseTypesByProblem(Problem _problem)
		{
			return caseTypeDAO.LoadCaseTypesByProblem(_problem);
		}
		#endregion Public Methods
		#endregion ICaseTypeManager Members
	}
}
