/*
 * Declares how links between an EightDReport and ConfigurationItem objects are managed. A single
 * link can be added or deleted, or every link of one report deleted. Links can also be added in
 * bulk from a Problem or from a Case.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Summary description for IEightDReportAndConfigurationItemManager.
    /// </summary>
    public interface IEightDReportAndConfigurationItemRelationManager
    {
        void DeleteAllConfigurationItemsRelationsByEightDReport(EightDReport _report);

        void DeleteEightDReportAndConfigurationItemRelation(EightDReport _report,
                                                            ConfigurationItem _configurationItem);

        void AddEightDReportAndConfigurationItemRelation(EightDReport _report, ConfigurationItem _configurationItem);

        void AddEightDReportAndConfigurationItemsRelationsFromProblem(EightDReport _report, Problem _problem);
        void AddEightDReportAndConfigurationItemsRelationsFromCase(EightDReport _report, Case _case);
    }
}
