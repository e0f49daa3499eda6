/*
 * One line of a quotation, mapped to tbCaseQuotationItem and tied to its CaseQuotation by the
 * tbCaseQuotation_ID foreign key. It carries quantity, part number, description, price, extended
 * price and shipping text, with no logic of its own.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Core;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbCaseQuotationItem", "tbCaseQuotationItem_ID")]
    public class CaseQuotationItem : Persistent
    {
        private string _boCaseQuotationItemId = string.Empty;
        private int _quantity = 0;
        private string _partNumber = string.Empty;
        private string _description = string.Empty;
        /// <summary>
        /// Money values are decimal, starting at zero, so sums avoid binary floating-point
        /// rounding.
        /// </summary>
        private decimal _price = Decimal.Zero;
        /// <summary>
        /// Stored, not computed: a new item given quantity 3 and price 10.00 still reports
        /// extendedPrice 0 until a caller sets it.
        /// </summary>
        private decimal _extendedPrice = Decimal.Zero;
        private string _shipping = string.Empty;

        private CaseQuotation _caseQuotation;

        [PersistentProperty("tbCaseQuotation_ID", Type = PersistentProperty.FK)]
        public virtual CaseQuotation caseQuotation
        {
            get { return _caseQuotation; }
            set { _caseQuotation = value; }
        }

        [PersistentProperty("boCaseQuotationItemId")]
        public string boCaseQuotationItemId
        {
            get { return _boCaseQuotationItemId; }
            set { _boCaseQuotationItemId = value; }
        }
        /// <summary>
        /// Quantity is an int with no lower bound checked here, so zero or negative values are
        /// stored as given.
        /// </summary>
        [PersistentProperty("quantity")]
        public int quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }
        [PersistentProperty("partNumber")]
        public string partNumber
        {
            get { return _partNumber; }
            set { _partNumber = value; }
        }
        [PersistentProperty("description")]
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        [PersistentProperty("price")]
        public decimal price
        {
            get { return _price; }
            set { _price = value; }
        }
        [PersistentProperty("extendedPrice")]
        public decimal extendedPrice
        {
            get { return _extendedPrice; }
            set { _extendedPrice = value; }
        }
        [PersistentProperty("shipping")]
        public string shipping
        {
            get { return _shipping; }
            set { _shipping = value; }
        }
    }
}
