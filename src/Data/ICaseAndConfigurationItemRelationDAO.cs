/*
 * Removes all configuration-item links of a case, or adds one link between a case and an item.
 */
namespace CalsaVel.Data
{
    public interface ICaseAndConfigurationItemRelationDAO
    {

        void DeleteAllConfigurationItemsRelationsByCase(Domain.Case _case);

        void InsertCaseAndConfigurationItemRelation(Domain.Case _case, Domain.ConfigurationItem _configurationItem);
    }
}
