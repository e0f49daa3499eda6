/*
 * Passes requests to delete all case-type relations of a case, or to insert one by a
 * business-object case type id, straight to the injected data-access object. The DAO field starts
 * null and must be set through the write-only property before either method is called.
 */
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Service.DefaultImplementation
{
	public class CaseAndCaseTypeRelationManager : ICaseAndCaseTypeRelationManager
	{
		#region Private Members
		private ICaseAndCaseTypeRelationDAO caseAndCaseTypeRelationDAO = null;
		#endregion Private Members

		#region Public Setters
		public ICaseAndCaseTypeRelationDAO CaseAndCaseTypeRelationDAO { set { caseAndCaseTypeRelationDAO = value; } }

		#endregion Public Setters

		#region ICaseAndCaseTypeRelationManager Members

		#region Public Methods

		public void DeleteAllCaseTypeRelationsByCase(Case _case)
		{
			caseAndCaseTypeRelationDAO.DeleteAllCaseTypeRelationsByCase(_case);
		}

		public void InsertCaseAndCaseTypeRelationByCaseTypeBoId(Case _case, string _boCaseTypeId)
		{
			// The id string is handed on unchanged; nothing here checks or converts it.
			caseAndCaseTypeRelationDAO.InsertCaseAndCaseTypeRelationByCaseTypeBoId(_case, _boCaseTypeId);
		}
		#endregion Public Methods

		#endregion ICaseAndCaseTypeRelationManager Members
	}
}
