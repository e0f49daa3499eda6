/*
 * Supplies the courseOfSolutionList repeater with a case's course of solution, loaded as a
 * DataTable through the injected manager. Before output, each row's text is decoded and stripped
 * of HTML. The root object reached through the data-source field must be a Case; when there is
 * none, an empty collection is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;

using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Support
{
	[Serializable]
	public class TemplateProcessorCourseOfSolution : AbstractTemplateProcessorRepeater, ITemplateProcessor
	{
		private const string REPEATER_COLLECTION_ALIAS = "courseOfSolutionList";

		private ICourseOfSolutionManager courseOfSolutionManager;


		protected override string RepeaterCollectionAlias
		{
			get { return REPEATER_COLLECTION_ALIAS; }
		}

		public ICourseOfSolutionManager CourseOfSolutionManager
		{
			set { this.courseOfSolutionManager = value; }
		}


		protected override ICollection LoadRepeaterDataSource(string _dataSourceMetaField, object _dataObject)
		{
			ICollection dataView;

			object rootObject = GetRootObject(_dataSourceMetaField, _dataObject);
            
            if(rootObject != null)
            {

                // The root object must be a Case; any other type makes this cast throw an
                // InvalidCastException.
                Case caseObj = (Case)rootObject;
                
                DataTable dt = courseOfSolutionManager.LoadCaseCourseOfSolutionWithoutProblemDescription(caseObj, 0, CourseOfSolutionIncludePrivate.None);
				// Rows are cleaned in place before the view is taken, so the DefaultView returned
				// below already exposes the stripped text.
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					PrepareDataSourceItemForOutput(dt.Rows[i]);
				}

                dataView = dt.DefaultView;
            }
            else
            {
                // An empty ArrayList is returned instead of null when no root object is found.
                dataView = new ArrayList();
            }

			return dataView;
		}

		/// <summary>
		/// Decodes entities before stripping HTML so encoded tags are removed too; a null text
		/// (DBNull) yields null.
		/// </summary>
		protected void PrepareDataSourceItemForOutput(DataRow _dataRow)
		{
			string text = _dataRow["text"] as string;
			text = HttpUtility.HtmlDecode(text);
			text = HtmlParserUtils.StripHTML(text);
			_dataRow["text"] = text;
		}

		
	} // EOC

} // EOnamespace
