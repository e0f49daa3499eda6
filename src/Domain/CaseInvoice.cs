/*
 * Holds one charge booked against a support case: the amount, quantity, service details, invoice
 * type, booking user and export markers. Each is a stored property with a non-null or zero
 * default. Nothing in the class computes a total or checks the values, so amount and quantity are
 * stored exactly as callers give them.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    /// <summary>
    /// CaseInvoices.
    /// </summary>
    [Serializable]
    [PersistentClass("tbCaseInvoice", "tbCaseInvoice_ID")]
    public class CaseInvoice : Persistent
    {
        /// <summary>
        /// Starts as an empty string; no value is generated here, so an invoice left unassigned
        /// stores an empty identifier.
        /// </summary>
        private string _boCaseInvoiceId = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("boCaseInvoiceId")]
        public string boCaseInvoiceId
        {
            get { return _boCaseInvoiceId; }
            set { _boCaseInvoiceId = value; }
        }

        /// <summary>
        /// Uses decimal, which avoids binary rounding of money values, and defaults to 0. No line
        /// total is derived: amount 12.50 with quantity 3 stays 12.50 rather than becoming 37.50.
        /// </summary>
        private decimal _amount;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("amount")]
        public decimal amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        /// <summary>
        /// Kept as a string, so leading zeros and separators are stored as given.
        /// </summary>
        private string _cardNumber = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("cardNumber")]
        public string cardNumber
        {
            get { return _cardNumber; }
            set { _cardNumber = value; }
        }

        private string _comment = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("comment")]
        public string comment
        {
            get { return _comment; }
            set { _comment = value; }
        }
        
        /// <summary>
        /// Stays DateTime.MinValue until a caller sets it.
        /// </summary>
        private DateTime _dateCreated = DateTime.MinValue;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }

        /// <summary>
        /// dateExported and exportToERP are independent: setting the flag does not stamp the date,
        /// and an unset date stays DateTime.MinValue.
        /// </summary>
        private DateTime _dateExported = DateTime.MinValue;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("dateExported")]
        public DateTime dateExported
        {
            get { return _dateExported; }
            set { _dateExported = value; }
        }

        private bool _exportToERP;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("exportToERP")]
        public bool exportToERP
        {
            get { return _exportToERP; }
            set { _exportToERP = value; }
        }
        
        /// <summary>
        /// A plain int with no range check, so zero or negative quantities are accepted.
        /// </summary>
        private int _quantity;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("quantity")]
        public int quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        private string _serviceProvider = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("serviceProvider")]
        public string serviceProvider
        {
            get { return _serviceProvider; }
            set { _serviceProvider = value; }
        }

        private string _serviceType = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("serviceType")]
        public string serviceType
        {
            get { return _serviceType; }
            set { _serviceType = value; }
        }

        /// <summary>
        /// invoiceType, serviceType and serviceProvider are free strings and are not checked
        /// against any fixed set here.
        /// </summary>
        private string _invoiceType = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("invoiceType")]
        public string invoiceType
        {
            get { return _invoiceType; }
            set { _invoiceType = value; }
        }

        /// <summary>
        /// The case and user references are foreign-key columns and both start null.
        /// </summary>
        private Case _supportCase;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
        public virtual Case supportCase
        {
            get { return _supportCase; }
            set { _supportCase = value; }
        }

        private User _user;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        public virtual User user
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}
