/*
 * Persisted quotation for a support case, mapped to table tbCaseQuotation: free-text terms and
 * notes, order data, credit card details, shipping details, a contact block and the case it
 * belongs to. Every property is a plain get/set over a private field, tagged with the column it
 * maps to; the contact and case are foreign-key links. Line items are held in CaseQuotationItem
 * rows that point back here, not in this class.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Core;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbCaseQuotation", "tbCaseQuotation_ID")]
    public class CaseQuotation : Persistent
    {
        /// <summary>
        /// Dates start at DateTime.MinValue; nothing in this class sets them.
        /// </summary>
        private DateTime _createdDate = DateTime.MinValue;
        private string _notes = string.Empty;
        private string _paymentTerms = string.Empty;
        private string _deliveryTerms = string.Empty;
        private string _pricesValid = string.Empty;
        /// <summary>
        /// Initialised with a literal empty string, which equals string.Empty, so it compares the
        /// same as the other empty defaults.
        /// </summary>
        private string _contactName = "";
        /// <summary>
        /// Starts true, so a new quotation has generateOrder set unless a caller clears it.
        /// </summary>
        private bool _generateOrder = true;
        private string _sapOrderNumber = string.Empty;
        private string _orderType = string.Empty;
        private DateTime _orderDate = DateTime.MinValue;
        private DateTime _shipDate = DateTime.MinValue;
        /// <summary>
        /// Also starts true; these two are the only boolean fields and the only defaults that are
        /// not empty or minimum values.
        /// </summary>
        private bool _creditCardOrder = true;
        private string _creditCardType = string.Empty;
        private string _creditCardName = string.Empty;
        private string _creditCardNumber = string.Empty;
        /// <summary>
        /// Expiry month and year are kept as separate strings; no range or format is checked here.
        /// </summary>
        private string _creditCardExpirationMonth = string.Empty;
        private string _creditCardExpirationYear = string.Empty; 
        private string _poNumber = string.Empty;
        private string _shippingInformation = string.Empty;
        private string _shippingAccountNumber = string.Empty;
        private string _comment = string.Empty;
        
        
        /// <summary>
        /// Both links start null; unlike the fields above they have no default value.
        /// </summary>
        private CaseQuotationContact _caseQuotationContact;
        private Case _supportCase;

        /// <summary>
        /// Kept as plain text beside the contact link; nothing here fills them from the contact or
        /// case.
        /// </summary>
        private string _companyName = string.Empty;
        private string _customerName = string.Empty;


        [PersistentProperty("companyName")]
        public string companyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }
        [PersistentProperty("customerName")]
        public string customerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }


        /// <summary>
        /// Foreign key stored in column tbCaseQuotationContact_ID; the property is virtual like the
        /// other link.
        /// </summary>
        [PersistentProperty("tbCaseQuotationContact_ID", Type = PersistentProperty.FK)]
        public virtual CaseQuotationContact caseQuotationContact
        {
            get { return _caseQuotationContact; }
            set { _caseQuotationContact = value; }
        }

        /// <summary>
        /// The column is named tbSupportCase_ID although the property type is Case.
        /// </summary>
        [PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
        public virtual Case supportCase
        {
            get { return _supportCase; }
            set { _supportCase = value; }
        }


        [PersistentProperty("createdDate")]
        public DateTime createdDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }
        [PersistentProperty("notes")]
        public string notes
        {
            get { return _notes; }
            set { _notes = value; }
        }
        [PersistentProperty("paymentTerms")]
        public string paymentTerms
        {
            get { return _paymentTerms; }
            set { _paymentTerms = value; }
        }
        [PersistentProperty("deliveryTerms")]
        public string deliveryTerms
        {
            get { return _deliveryTerms; }
            set { _deliveryTerms = value; }
        }
        [PersistentProperty("pricesValid")]
        public string pricesValid
        {
            get { return _pricesValid; }
            set { _pricesValid = value; }
        }
        [PersistentProperty("contactName")]
        public string contactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }
        [PersistentProperty("generateOrder")]
        public bool generateOrder
        {
            get { return _generateOrder; }
            set { _generateOrder = value; }
        }
        [PersistentProperty("sapOrderNumber")]
        public string sapOrderNumber
        {
            get { return _sapOrderNumber; }
            set { _sapOrderNumber = value; }
        }
        [PersistentProperty("orderType")]
        public string orderType
        {
            get { return _orderType; }
            set { _orderType = value; }
        }
        /// <summary>
        /// Order and ship dates are independent; nothing checks that the ship date follows the
        /// order date, and both stay at DateTime.MinValue until assigned.
        /// </summary>
        [PersistentProperty("orderDate")]
        public DateTime orderDate
        {
            get { return _orderDate; }
            set { _orderDate = value; }
        }
        [PersistentProperty("shipDate")]
        public DateTime shipDate
        {
            get { return _shipDate; }
            set { _shipDate = value; }
        }
        /// <summary>
        /// When false, the credit card properties below keep whatever they hold; this class does
        /// not clear them.
        /// </summary>
        [PersistentProperty("creditCardOrder")]
        public bool creditCardOrder
        {
            get { return _creditCardOrder; }
            set { _creditCardOrder = value; }
        }
        [PersistentProperty("creditCardType")]
        public string creditCardType
        {
            get { return _creditCardType; }
            set { _creditCardType = value; }
        }
        [PersistentProperty("creditCardName")]
        public string creditCardName
        {
            get { return _creditCardName; }
            set { _creditCardName = value; }
        }
        /// <summary>
        /// Held as a string, so leading zeros and separators are kept exactly as entered.
        /// </summary>
        [PersistentProperty("creditCardNumber")]
        public string creditCardNumber
        {
            get { return _creditCardNumber; }
            set { _creditCardNumber = value; }
        }
        [PersistentProperty("creditCardExpirationMonth")]
        public string creditCardExpirationMonth
        {
            get { return _creditCardExpirationMonth; }
            set { _creditCardExpirationMonth = value; }
        }
        [PersistentProperty("creditCardExpirationYear")]
        public string creditCardExpirationYear
        {
            get { return _creditCardExpirationYear; }
            set { _creditCardExpirationYear = value; }
        }
        [PersistentProperty("poNumber")]
        public string poNumber
        {
            get { return _poNumber; }
            set { _poNumber = value; }
        }
        [PersistentProperty("shippingInformation")]
        public string shippingInformation
        {
            get { return _shippingInformation; }
            set { _shippingInformation = value; }
        }
        [PersistentProperty("shippingAccountNumber")]
        public string shippingAccountNumber
        {
            get { return _shippingAccountNumber; }
            set { _shippingAccountNumber = value; }
        }
        /// <summary>
        /// Free text separate from notes; each maps to its own column.
        /// </summary>
        [PersistentProperty("comment")]
        public string comment
        {
            get { return _comment; }
            set { _comment = value; }
        }


    }
}
