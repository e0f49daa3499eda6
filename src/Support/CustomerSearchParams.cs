using System;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Support
{
    /// <summary>
    /// Represents class container of parameters by which user records are filtered.
    /// </summary>
    [Serializable]
    public class CustomerSearchParams
    {
        /// <summary>
        /// Company fields are included by default. The three attribute lists start empty rather
        /// than null, so callers can add to them directly. A group id of 0 means no asset attribute
        /// group filter.
        /// </summary>
        public CustomerSearchParams()
        {
            this.IncludeCompanyFields = true;
            this.ConfigurationItemCustomAttributeGroup = 0;
            this.CustomAttributes = new System.Collections.ArrayList();
            this.UserConfigurationItemsCustomAttributes = new System.Collections.ArrayList();
            this.ConfigurationItemsCustomAttributes = new System.Collections.ArrayList();
        }

        /// <summary>
        /// User login name
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// User first name
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// User last name
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// User email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// User's company name
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// User's company number
        /// </summary>
        public string CustomerNumber { get; set; }

        /// <summary>
        /// User's address city
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// User's address ZIP Code
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// User phone number
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// User status <see cref="CalsaVel.Domain.UserStatuses"/>
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// User locale
        /// </summary>
        public string Locale { get; set; }

        /// <summary>
        /// User's address country
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Previous case to convert to user
        /// </summary>
        public string CaseID { get; set; }

        /// <summary>
        /// Flag whether include also company fields in search or not
        /// </summary>
        public bool IncludeCompanyFields { get; set; }

        /// <summary>
        /// Property used in case of AssetCustomer module to store logged in user
        /// </summary>
        public User User { get; set; }

        #region Asset Customer specific properties

        /// <summary>
        /// Asset (configuration item) name
        /// </summary>
        public String ConfigurationItemName { get; set; }

        /// <summary>
        /// Asset BO-ID
        /// </summary>
        public String ConfigurationItemBoId { get; set; }

        /// <summary>
        /// Asset custom attribute group ID
        /// </summary>
        public long ConfigurationItemCustomAttributeGroup { get; set; }

        /// <summary>
        /// First limit when the Asset is created
        /// </summary>
        public DateTime? DateConfigurationItemCreatedFrom { get; set; }

        /// <summary>
        /// Second limit when the Asset is created
        /// </summary>
        public DateTime? DateConfigurationItemCreatedTo { get; set; }

        /// <summary>
        /// Values entered for filter columns from the "Customer" widget
        /// </summary>
        public IList CustomAttributes { get; set; }

        /// <summary>
        /// Values entered for filter columns from the Asset widget connected to user
        /// </summary>
        public IList UserConfigurationItemsCustomAttributes { get; set; }

        /// <summary>
        /// Values entered for filter columns from the Asset widget
        /// </summary>
        public IList ConfigurationItemsCustomAttributes { get; set; }

        /// <summary>
        /// Sort column and columns basead on which AssetCustomerSearchResult is sorted
        /// </summary>
        public string SortColumn { get; set; }

        /// <summary>
        /// ASC or DESC flag depending of sort direction
        /// </summary>
        public string SortDirection { get; set; }

        #endregion
    }
}
