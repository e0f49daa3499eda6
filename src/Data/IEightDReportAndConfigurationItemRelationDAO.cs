using CalsaVel.Domain;
namespace CalsaVel.Data
{
    /// <summary>
    /// Contract for managing the relation of eightDReport and ci
    /// </summary>
    public interface IEightDReportAndConfigurationItemRelationDAO
    {
        /// <summary>
        /// Deletes all ci relations by report
        /// </summary>
        /// <param name="_report"></param>
        void DeleteAllConfigurationItemsRelationsByEightDReport(EightDReport _report);

        /// <summary>
        /// Deletes a eightDReport and ci relation
        /// </summary>
        /// <param name="_report"></param>
        /// <param name="_configurationItem"></param>
        void DeleteEightDReportAndConfigurationItemRelation(EightDReport _report, ConfigurationItem _configurationItem);
        
        /// <summary>
        /// Inserts a eightDReport and ci relation
        /// </summary>
        /// <param name="_report"></param>
        /// <param name="_configurationItem"></param>
        void InsertEightDReportAndConfigurationItemRelation(EightDReport _report, ConfigurationItem _configurationItem);
    }
}
