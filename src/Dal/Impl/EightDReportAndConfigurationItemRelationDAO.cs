/*
 * Maintains the link table tb8DReportAndConfigurationItemRelation between 8D reports and
 * configuration items, using raw SQL only. It inserts a pair, deletes a pair or deletes all pairs
 * of a report. The report is always @p0 and the item @p1.
 */
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class EightDReportAndConfigurationItemRelationDAO : AbstractDAO, IEightDReportAndConfigurationItemRelationDAO
    {
        public void DeleteAllConfigurationItemsRelationsByEightDReport(EightDReport _report)
        {
            Execute("DELETE FROM tb8DReportAndConfigurationItemRelation WHERE tb8DReport_ID = @p0", _report);
        }

        public void DeleteEightDReportAndConfigurationItemRelation(EightDReport _report, ConfigurationItem _configurationItem)
        {
            Execute("DELETE FROM tb8DReportAndConfigurationItemRelation WHERE tb8DReport_ID = @p0 AND tbConfigurationItem_ID = @p1", _report, _configurationItem);
        }

        public void InsertEightDReportAndConfigurationItemRelation(EightDReport _report, ConfigurationItem _configurationItem)
        {
            // No check for an existing pair is made here, so what a repeated insert does depends
            // on the table's constraints.
            Execute("INSERT INTO tb8DReportAndConfigurationItemRelation (tb8DReport_ID, tbConfigurationItem_ID) VALUES (@p0, @p1)", _report, _configurationItem);
        }
    }
}
