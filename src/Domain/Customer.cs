using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    /// <summary>
    /// Maps to tbUser like its base class; rows are told apart by the discriminator column rather
    /// than by a separate table.
    /// </summary>
    [Serializable]
    [PersistentClass("tbUser", "tbUser_ID")]
    public class Customer : User
    {
		/// <summary>
		/// Indicate whether the user is just a customer and can never log in
		/// </summary>
        public const string DISCRIMINATOR_CUSTOMER = "C";

		/// <summary>
		/// Each new Customer is tagged "C" at construction, so it is stored as a customer and not
		/// as a plain user.
		/// </summary>
		public Customer()
		{
			discriminator = Customer.DISCRIMINATOR_CUSTOMER;
		}
    }
}
