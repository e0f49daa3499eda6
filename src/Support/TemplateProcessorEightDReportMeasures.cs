/*
 * Supplies the eightDReportMeasureList repeater with measures taken from a dictionary data object
 * under that alias, and strips HTML from each description before output. Items are changed in
 * place, so the caller's measure objects keep the cleaned descriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Support
{
	[Serializable]
	public class TemplateProcessorEightDReportMeasures : AbstractTemplateProcessorRepeater, ITemplateProcessor
	{
		private const string REPEATER_COLLECTION_ALIAS = "eightDReportMeasureList";

		
		protected override string RepeaterCollectionAlias
		{
			get { return REPEATER_COLLECTION_ALIAS; }
		}
        

		protected override ICollection LoadRepeaterDataSource(string _dataSourceMetaField, object _dataObject)
		{
            ICollection dataView;

            IDictionary data = _dataObject as IDictionary;
            if (data != null)
            {
                // A missing key, or a value that is not an ICollection, returns null rather than
                // an empty list.
                dataView = data[REPEATER_COLLECTION_ALIAS] as ICollection;
                if (dataView != null)
                {
                    foreach (object item in dataView)
                    {
                        // Every item must be an EightDReportMeasure; any other item arrives as
                        // null through the as-cast.
                        PrepareDataSourceItemForOutput(item as EightDReportMeasure);
                    }
                }
            }
            else
            {
                dataView = new ArrayList();
            }
			
			return dataView;
		}

		protected void PrepareDataSourceItemForOutput(EightDReportMeasure _measure)
		{
			// A null description becomes empty, so null is never written back.
			string description = _measure.Description ?? string.Empty;
			// Decoding before stripping means HTML tags written as entities are removed as well.
			description = HttpUtility.HtmlDecode(description);
			description = HtmlParserUtils.StripHTML(description);	
			_measure.Description = description;
		}
    } // EOC

} // EOnamespace
