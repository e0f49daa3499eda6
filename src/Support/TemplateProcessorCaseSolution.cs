/*
 * Fills CASESOLUTION: placeholders from the first solution stored for the case behind the data
 * object. ParseTemplate only does work when the tag occurs in the text. It then resolves the case
 * from a Case, CaseNote or CaseSolution and passes a solution object to
 * TemplateManager.ParsePlaceholders. The manager has to be injected through CaseSolutionManager
 * before any case is resolved.
 */
using System;
using System.Collections.Generic;
using System.Web;

using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;

namespace CalsaVel.Support
{
	/// <summary>
	///  resolve Case-Solution Meta Values
	/// </summary>
	[Serializable]
	public class TemplateProcessorCaseSolution : ITemplateProcessor
	{
		public const string SOLUTION_TAG = "CASESOLUTION:";

		private ICaseSolutionManager caseSolutionManager;

		public ICaseSolutionManager CaseSolutionManager
		{
			set { this.caseSolutionManager = value; }
		}


		public string ParseTemplate(string _text, object _dataObject, TemplateManager _templateManager)
		{
			string text = _text;
			
			if( text.Contains( SOLUTION_TAG ) )
			{
				CaseSolution caseSolution = PrepareCaseSolutionData(_dataObject);

				text = _templateManager.ParsePlaceholders(text, SOLUTION_TAG, caseSolution);
			}

			return text;
		}
		
		
		private CaseSolution PrepareCaseSolutionData( object _dataObject )
		{
			// If no case is found, or the case has no solutions, this empty instance is returned,
			// so placeholders resolve against its unset properties instead of staying in the text.
			CaseSolution caseSolution = new CaseSolution();
			
			Case caseItem = null;

			if (_dataObject is Case)
			{
				caseItem = (Case)_dataObject;
			}
			else if (_dataObject is CaseNote)
			{
				caseItem = ((CaseNote)_dataObject).supportCase;
			}
			else if (_dataObject is CaseSolution)
			{
				caseItem = ((CaseSolution)_dataObject).supportCase;
			}
			
			if( caseItem != null )
			{
				System.Collections.IList caseSolutions = caseSolutionManager.GetCaseSolutionsByCase( caseItem );
				if (caseSolutions.Count > 0)
				{
					// Only the first entry of the list is used; any further solutions for the case
					// are ignored.
					caseSolution = (CaseSolution)caseSolutions[0];
				}
			}

			return caseSolution;
		}
		
	} // EOC

} // EOnamespace
