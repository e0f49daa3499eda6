/*
 * Names the filter keys for a configuration item meta search as string constants: how deleted
 * items are handled, and own-company scope, with or without the hierarchy.
 */
using CalsaVel.Support;

namespace CalsaVel.Support.MetaSearchQuery
{
  public class ConfigurationItemMetaSearchQuery
  {
    public const string FilterIgnoreDeletedConfigurationItems = "IgnoreDeletedConfigurationItems";
    public const string FilterAddDeletedConfigurationItems = "AddDeletedConfigurationItems";
    public const string FilterMyCompany = "MyCompany";
    public const string FilterMyCompanyHierarchy = "MyCompanyHierarchy";
  }
}
