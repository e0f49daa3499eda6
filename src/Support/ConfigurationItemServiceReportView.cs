/*
 * Report row that adds an id, a quantity and a price to a business id and name. The quantity
 * starts at DefaultQuantity.
 */
using System;

namespace CalsaVel.Support
{
    [Serializable]
    public class ConfigurationItemServiceReportView : ConfigurationItemServiceReportViewSimple
    {
        public static readonly decimal DefaultQuantity = 1;
        private long id;
        private decimal quantity = DefaultQuantity;
        private decimal price;


        public long Id
        {
            get { return id; }
            set { id = value; }
        }
        
        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                // A negative value becomes 1, e.g. -2 gives 1, while zero is kept.
                quantity = value >= 0 ? value : 1;
            }
        }
        
        public decimal Price
        {
            get { return price; }
            set { price = value; }
        }
    }
}
