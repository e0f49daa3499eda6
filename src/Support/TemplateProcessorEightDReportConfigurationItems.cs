/*
 * Supplies the eightDReportConfigurationItemList repeater with a collection that the caller has
 * already placed in a dictionary data object under that same alias. No data is loaded here.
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
	public class TemplateProcessorEightDReportConfigurationItems : AbstractTemplateProcessorRepeater, ITemplateProcessor
	{
		private const string REPEATER_COLLECTION_ALIAS = "eightDReportConfigurationItemList";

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
                // A dictionary without that key, or whose value is not an ICollection, yields null
                // rather than an empty list; only a data object that is not a dictionary gets an
                // empty ArrayList.
                dataView = data[REPEATER_COLLECTION_ALIAS] as ICollection;
                if (dataView != null)
                {
                    foreach (object item in dataView)
                    {
                        PrepareDataSourceItemForOutput(item as ConfigurationItem);
                    }
                }
            }
            else
            {
                dataView = new ArrayList();
            }

			return dataView;
		}

		/// <summary>
		/// The body is empty, so items pass through unchanged.
		/// </summary>
		protected void PrepareDataSourceItemForOutput(ConfigurationItem _measure)
		{
		}

		
	} // EOC

} // EOnamespace
