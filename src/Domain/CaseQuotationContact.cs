/*
 * Address and contact block for a quotation, mapped to table tbCaseQuotationContact and referenced
 * from CaseQuotation by foreign key. It groups a billing party, a shipping party, a sales office
 * and a general phone, email and fax, all as strings that start empty, so no property returns null
 * until a caller stores one. The class has no links or logic of its own.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Core;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbCaseQuotationContact", "tbCaseQuotationContact_ID")]
    public class CaseQuotationContact : Persistent
    {
        /// <summary>
        /// Billing party; its seven fields match the shipping group below name for name, from the
        /// SapNo field to the Zip field.
        /// </summary>
        private string _billingSapNo = string.Empty;
        private string _billingCompanyName = string.Empty;
        private string _billingName = string.Empty;
        private string _billingPhone = string.Empty;
        private string _billingStreet = string.Empty;
        private string _billingCity = string.Empty;
        private string _billingZip = string.Empty;

        /// <summary>
        /// Shipping party; nothing here copies billing values into it, so a quotation shipping to
        /// the billing address needs each field set separately.
        /// </summary>
        private string _shippingSapNo = string.Empty;
        private string _shippingCompanyName = string.Empty;
        private string _shippingName = string.Empty;
        private string _shippingPhone = string.Empty;
        private string _shippingStreet = string.Empty;
        private string _shippingCity = string.Empty;
        private string _shippingZip = string.Empty;

        /// <summary>
        /// Sales office details, kept apart from the general phone, email and fax below.
        /// </summary>
        private string _salesOffice = string.Empty;
        private string _salesPhone = string.Empty;
        private string _salesEmail = string.Empty;

        /// <summary>
        /// General phone, email and fax, not tied to either the billing or the shipping group in
        /// this class.
        /// </summary>
        private string _phone = string.Empty;
        private string _email = string.Empty;
        private string _fax = string.Empty;


        /// <summary>
        /// Each property maps to a column named like its field without the underscore, e.g.
        /// salesOffice to column salesOffice.
        /// </summary>
        [PersistentProperty("salesOffice")]
        public string salesOffice
        {
            get { return _salesOffice; }
            set { _salesOffice = value; }
        }
        [PersistentProperty("salesPhone")]
        public string salesPhone
        {
            get { return _salesPhone; }
            set { _salesPhone = value; }
        }
        [PersistentProperty("salesEmail")]
        public string salesEmail
        {
            get { return _salesEmail; }
            set { _salesEmail = value; }
        }


        /// <summary>
        /// Phone, email and fax take no format check; any string, including empty, is stored.
        /// </summary>
        [PersistentProperty("phone")]
        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        [PersistentProperty("email")]
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        [PersistentProperty("fax")]
        public string fax
        {
            get { return _fax; }
            set { _fax = value; }
        }

        /// <summary>
        /// billingZip and shippingZip are strings, so zip codes keep leading zeros.
        /// </summary>
        [PersistentProperty("billingSapNo")]
        public string billingSapNo
        {
            get { return _billingSapNo; }
            set { _billingSapNo = value; }
        }
        [PersistentProperty("billingCompanyName")]
        public string billingCompanyName
        {
            get { return _billingCompanyName; }
            set { _billingCompanyName = value; }
        }
        [PersistentProperty("billingName")]
        public string billingName
        {
            get { return _billingName; }
            set { _billingName = value; }
        }
        [PersistentProperty("billingPhone")]
        public string billingPhone
        {
            get { return _billingPhone; }
            set { _billingPhone = value; }
        }
        [PersistentProperty("billingStreet")]
        public string billingStreet
        {
            get { return _billingStreet; }
            set { _billingStreet = value; }
        }
        [PersistentProperty("billingCity")]
        public string billingCity
        {
            get { return _billingCity; }
            set { _billingCity = value; }
        }
        [PersistentProperty("billingZip")]
        public string billingZip
        {
            get { return _billingZip; }
            set { _billingZip = value; }
        }


        /// <summary>
        /// Shipping properties mirror the billing ones above, each backed by its own field and
        /// column.
        /// </summary>
        [PersistentProperty("shippingSapNo")]
        public string shippingSapNo
        {
            get { return _shippingSapNo; }
            set { _shippingSapNo = value; }
        }
        [PersistentProperty("shippingCompanyName")]
        public string shippingCompanyName
        {
            get { return _shippingCompanyName; }
            set { _shippingCompanyName = value; }
        }
        [PersistentProperty("shippingName")]
        public string shippingName
        {
            get { return _shippingName; }
            set { _shippingName = value; }
        }
        [PersistentProperty("shippingPhone")]
        public string shippingPhone
        {
            get { return _shippingPhone; }
            set { _shippingPhone = value; }
        }
        [PersistentProperty("shippingStreet")]
        public string shippingStreet
        {
            get { return _shippingStreet; }
            set { _shippingStreet = value; }
        }
        [PersistentProperty("shippingCity")]
        public string shippingCity
        {
            get { return _shippingCity; }
            set { _shippingCity = value; }
        }
        [PersistentProperty("shippingZip")]
        public string shippingZip
        {
            get { return _shippingZip; }
            set { _shippingZip = value; }
        }
    }
}
