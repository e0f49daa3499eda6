/*
 * Names of customer search filters, and the parameter value that switches on the inclusion of
 * deleted customers.
 */
namespace CalsaVel.Support.MetaSearchQuery
{
    public class CustomerMetaSearchQuery
    {
        public const string FilterIncludeDeletedCustomers = "IncludeDeletedCustomers";

        public const string FilterIncludeDeletedCustomersEnabledParameter = "Enabled";

        public const string FilterStatusNot = "StatusNot";
    }
}
