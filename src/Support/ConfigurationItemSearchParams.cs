/*
 * Serializable holder of configuration item search criteria, including name, business id, creation
 * date range, custom attributes, sort settings and customer or company filters. The string fields
 * start as empty strings rather than null, and the custom attribute list starts as an empty
 * ArrayList, so readers can use them without null checks until a setter assigns null. The numeric
 * ids start at zero and the flags at false. Nothing here checks the values; callers decide what an
 * empty or zero value means.
 */
using System;
using CalsaVel.Domain;
using System.Collections;
using System.ComponentModel;

namespace CalsaVel.Support
{
    [Serializable]
    public class ConfigurationItemSearchParams
    {
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string BoConfigurationItemId
        {
            get { return this.boConfigurationItemId; }
            set { this.boConfigurationItemId = value; }
        }

        /// <summary>
        /// Nullable, so an unset bound can be told apart from any real date.
        /// </summary>
        public DateTime? DateCreatedFrom
        {
            get { return this.dateCreatedFrom; }
            set { this.dateCreatedFrom = value; }
        }

        public DateTime? DateCreatedTo
        {
            get { return this.dateCreatedTo; }
            set { this.dateCreatedTo = value; }
        }

        public IList CustomAttributes
        {
            get { return this.customAttributes; }
            set { this.customAttributes = value; }
        }

        public string SortField
        {
            get { return this.sortField; }
            set { this.sortField = value; }
        }

        public ListSortDirection SortDirection
        {
            get { return this.sortDirection; }
            set { this.sortDirection = value; }
        }

        public long FilterCisForCustomerId
        {
            get { return this.filterCisForCustomerId; }
            set { this.filterCisForCustomerId = value; }
        }

        public long FilterCisForCompanyId
        {
            get { return this.filterCisForCompanyId; }
            set { this.filterCisForCompanyId = value; }
        }

        public bool DisplayCustomerCIOnly
        {
            get { return this.displayCustomerCIOnly; }
            set { this.displayCustomerCIOnly = value; }
        }

        public string DescriptionKeyword
        {
            get { return this.descriptionKeyword; }
            set { this.descriptionKeyword = value; }
        }

        public bool OnlyTopLevelCIs
        {
            get { return this.onlyTopLevelCIs; }
            set { this.onlyTopLevelCIs = value; }
        }

        public long TbCustomAttributeGroupId
        {
            get { return this.tbCustomAttributeGroupId; }
            set { this.tbCustomAttributeGroupId = value; }
        }

        public string BoCustomAttributeGroupId
        {
            get { return this.boCustomAttributeGroupId; }
            set { this.boCustomAttributeGroupId = value; }
        }

        #region Fields

        private string name = string.Empty;
        private string boConfigurationItemId = string.Empty;
        private DateTime? dateCreatedFrom;
        private DateTime? dateCreatedTo;
        private string descriptionKeyword = string.Empty;
        /// <summary>
        /// Starts empty; the setter accepts any IList, including null.
        /// </summary>
        private IList customAttributes = new ArrayList();
        private string sortField = string.Empty;
        /// <summary>
        /// Not initialised, so it defaults to ListSortDirection.Ascending, the enum's zero value.
        /// </summary>
        private ListSortDirection sortDirection;
        private bool onlyTopLevelCIs;
        private bool displayCustomerCIOnly;
        private long filterCisForCustomerId;
        private long filterCisForCompanyId;
        private long tbCustomAttributeGroupId;
        private string boCustomAttributeGroupId = string.Empty;

        #endregion
    }
}
