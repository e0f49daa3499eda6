/*
 * Serves case type template lookups by forwarding each call to one injected data-access object. It
 * returns lists of all templates or of those with given business-object ids, and DataTables of
 * templates with descriptions for a locale or of template ids for a case. The DAO must be set
 * through the write-only setter before any call.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Service.DefaultImplementation
{
	public class CaseTypeTemplateManager : ICaseTypeTemplateManager
	{
		#region Private Members
		private ICaseTypeTemplateDAO caseTypeTemplateDAO = null;
		#endregion Private Members

		#region Public Setters

		public ICaseTypeTemplateDAO CaseTypeTemplateDAO { set { caseTypeTemplateDAO = value; } }

		#endregion Public Setters

		#region ICaseTypeTemplateManager Members
		#region Public Methods

		public IList GetAllCaseTypeTemplates()
		{
			return caseTypeTemplateDAO.LoadAllCaseTypeTemplates();
		}

		public IList GetCaseTypeTemplatesByBoIds(IList _boCaseTypeTemplateIds)
		{
			return caseTypeTemplateDAO.LoadCaseTypeTemplatesByBoIds(_boCaseTypeTemplateIds);
		}

		public DataTable FindCaseTypeTemplatesWithDescriptionsByLocale(CalsaVel.Domain.Locale _locale)
		{
			return caseTypeTemplateDAO.FindCaseTypeTemplatesWithDescriptionsByLocale(_locale);
		}
		/// <summary>
		/// The case is identified by its numeric database id, not by a Case object.
		/// </summary>
		public DataTable FindCaseTypeTemplateBoIdsByCaseId(long _tbSupportCase_ID)
		{
			return caseTypeTemplateDAO.FindCaseTypeTemplateBoIdsByCaseId(_tbSupportCase_ID);
		}
		#endregion Public Methods
		#endregion ICaseTypeTemplateManager Members
	}
}
