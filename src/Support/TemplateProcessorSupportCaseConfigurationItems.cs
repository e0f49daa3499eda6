/*
 * Supplies the rows for the template repeater aliased supportCaseConfigurationItemsList. It
 * resolves the root object from the meta field and finds the case, either directly or through a
 * configuration item's SupportCase. It then loads all configuration items of that case through the
 * injected manager.
 */
using System;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Support
{
  [Serializable()]
  public class TemplateProcessorSupportCaseConfigurationItems : AbstractTemplateProcessorRepeater, ITemplateProcessor
  {
    private const String REPEATER_COLLECTION_ALIAS = "supportCaseConfigurationItemsList";

    public ISupportCaseConfigurationItemManager SupportCaseConfigurationItemManager { get; set; }

    protected override String RepeaterCollectionAlias
    {
      get { return REPEATER_COLLECTION_ALIAS; }
    }

    protected override ICollection LoadRepeaterDataSource(String _dataSourceMetaField, Object _dataObject)
    {
      ICollection dataSource = null;

      Object rootObject = GetRootObject(_dataSourceMetaField, _dataObject);
      if (rootObject is Case)
      {
        Case sCase = (Case)rootObject;
        dataSource = SupportCaseConfigurationItemManager.LoadAllSupportCaseConfigurationItemsOfCase(sCase);
      }
      else if (rootObject is SupportCaseConfigurationItem)
      {
        Case sCase = ((SupportCaseConfigurationItem)rootObject).SupportCase;
        dataSource = SupportCaseConfigurationItemManager.LoadAllSupportCaseConfigurationItemsOfCase(sCase);
      }

      // Any other root type, or a null result from the manager, yields an empty ArrayList, so the
      // repeater always gets a collection to iterate.
      if (dataSource == null)
        dataSource = new ArrayList();

      return dataSource;
    }
  }
}
