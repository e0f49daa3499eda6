/*
 * Plain settings object holding user and company ids and three flags that select a search scope.
 */
using CalsaVel.Domain;

namespace CalsaVel.Support
{
    public class ConfigurationItemDataRestrictiveSearchParams
    {
        public long UserId { get; set; }
        public long CompanyId { get; set; }

        public bool SearchAll { get; set; }
        public bool SearchMyCompany { get; set; }
        public bool SearchMyCompanyHierarchical { get; set; }
    }
}
