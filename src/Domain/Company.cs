/*
 * Company record mapped to table tbCompany: name, external number, address, phone, fax, email,
 * separate search phone and fax fields, a status code, three timestamps, and foreign-key links to
 * a custom attribute header and a country. Each property is a plain get/set over a private field
 * tagged with its column; the class computes nothing.
 */
using System;
using System.Web;
using CalsaVel.Core;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
    [PersistentClass("tbCompany", "tbCompany_ID")]
    public class Company : Persistent
    {	
		private string companyName = string.Empty;
		private string externalCompanyNumber = string.Empty;
		private string street = string.Empty;
		private string city = string.Empty;
		private string zipCode = string.Empty;
		private string email = string.Empty;
		private string phone = string.Empty;
		private string fax = string.Empty;
        /// <summary>
        /// Held apart from phone and fax; nothing here derives them from those values, so a caller
        /// changing phone or fax must update these too if they are meant to match.
        /// </summary>
        private string searchPhone = string.Empty;
        private string searchFax = string.Empty;

		/// <summary>
		/// No initialiser, so a new company has status 0; the column is named status, not
		/// companyStatus.
		/// </summary>
		private int companyStatus;
		/// <summary>
		/// Created, last changed and last imported all start at DateTime.MinValue, and none is
		/// updated by this class when a property changes.
		/// </summary>
		private DateTime dateCreated = DateTime.MinValue;
        private DateTime dateLastChanged = DateTime.MinValue;
        private DateTime dateLastImported = DateTime.MinValue;

        /// <summary>
        /// Both links start null until assigned.
        /// </summary>
        private CustomAttributeHeader customAttributeHeader;
		private Country country;

		public Company() { }

        [PersistentProperty("companyName")]
		public string CompanyName
		{
			get { return this.companyName; }
			set { this.companyName = value; }
		}
		[PersistentProperty("externalCompanyNumber")]
		public string ExternalCompanyNumber
		{
            get { return this.externalCompanyNumber; }
			set { this.externalCompanyNumber = value; }
		}
        
        
        [PersistentProperty("street")]
        public string Street
		{
			get { return this.street; }
			set { this.street = value; }
		}
        [PersistentProperty("city")]
        public string City
		{
			get { return this.city; }
			set { this.city = value; }
		}
        [PersistentProperty("zipCode")]
        public string ZipCode
		{
			get { return this.zipCode; }
			set { this.zipCode = value; }
		}
        [PersistentProperty("email")]
        public string Email
		{
			get { return this.email; }
			set { this.email = value; }
		}
        [PersistentProperty("phone")]
        public string Phone
		{
			get { return this.phone; }
			set { this.phone = value; }
		}
        [PersistentProperty("fax")]
        public string Fax
		{
			get { return this.fax; }
			set { this.fax = value; }
		}
        [PersistentProperty("searchPhone")]
        public string SearchPhone
        {
            get { return this.searchPhone; }
            set { this.searchPhone = value; }
        }
        [PersistentProperty("searchFax")]
        public string SearchFax
        {
            get { return this.searchFax; }
            set { this.searchFax = value; }
        }
        /// <summary>
        /// The property name CompanyStatus differs from its column status, so searching for the
        /// column name will not find the property by name.
        /// </summary>
        [PersistentProperty("status")]
        public int CompanyStatus
		{
			get { return this.companyStatus; }
			set { this.companyStatus = value; }
		}
        [PersistentProperty("dateCreated")]
        public DateTime DateCreated
		{
			get { return this.dateCreated; }
			set { this.dateCreated = value; }
		}
        [PersistentProperty("dateLastChanged")]
        public DateTime DateLastChanged
        {
            get { return this.dateLastChanged; }
            set { this.dateLastChanged = value; }
        }
        [PersistentProperty("dateLastImported")]
        public DateTime DateLastImported
        {
            get { return this.dateLastImported; }
            set { this.dateLastImported = value; }
        }
        
		/// <summary>
		/// Virtual foreign-key links stored in tbCustomAttributeHeader_ID and tbCountry_ID.
		/// </summary>
		[PersistentProperty("tbCustomAttributeHeader_ID", Type = PersistentProperty.FK)]
		public virtual CustomAttributeHeader CustomAttributeHeader
		{
			get { return this.customAttributeHeader; }
			set { this.customAttributeHeader = value; }
		}
		[PersistentProperty("tbCountry_ID", Type = PersistentProperty.FK)]
		public virtual Country Country
		{
			get { return this.country; }
			set { this.country = value; }
		}
	}
}
