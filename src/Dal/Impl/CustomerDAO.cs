using System;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Customers are rows of tbUser (Customer maps to the same table as User).
    /// </summary>
    public class CustomerDAO : AbstractDAO, ICustomerDAO
    {
        public Customer LoadById(long _id)
        {
            return LoadById<Customer>(_id);
        }

        public Customer LoadByExternalContactNumber(string _externalContactNumber)
        {
            return LoadSingle<Customer>("SELECT * FROM tbUser WHERE externalContactNumber = @p0", _externalContactNumber);
        }

        public void Save(Customer _customer)
        {
            SaveObject(_customer);
        }

        public void Delete(Customer _customer)
        {
            DeleteObject(_customer);
        }

        public DataTable LoadByIdAndWrapIntoDataTable(long _id)
        {
            return Query("SELECT *, tbUser_ID AS Id, COUNT(*) OVER () AS TotalEntries FROM tbUser WHERE tbUser_ID = @p0", _id);
        }

        /// <summary>
        /// Moves the cases and problems (customer, delivery and associate), the service calls and
        /// the configuration item assignments of the first customer to the second.
        /// </summary>
        public void MergeFirstCustomerIntoSecondCustomer(Customer _firstCustomer, Customer _secondCustomer)
        {
            Execute("UPDATE tbSupportCase SET tbCustomer_ID = @p1 WHERE tbCustomer_ID = @p0", _firstCustomer, _secondCustomer);
            Execute("UPDATE tbSupportCase SET tbCustomerDelivery_ID = @p1 WHERE tbCustomerDelivery_ID = @p0", _firstCustomer, _secondCustomer);
            Execute("UPDATE tbSupportCase SET tbCustomerAssociate_ID = @p1 WHERE tbCustomerAssociate_ID = @p0", _firstCustomer, _secondCustomer);
            Execute("UPDATE tbServiceCall SET tbCustomer_ID = @p1 WHERE tbCustomer_ID = @p0", _firstCustomer, _secondCustomer);
            Execute("UPDATE tbServiceCall SET tbCustomerDelivery_ID = @p1 WHERE tbCustomerDelivery_ID = @p0", _firstCustomer, _secondCustomer);
            Execute("UPDATE tbUserConfigurationItem SET tbUser_ID = @p1 WHERE tbUser_ID = @p0", _firstCustomer, _secondCustomer);
        }

        public Customer LoadByEmail(string _email)
        {
            return LoadSingle<Customer>("SELECT * FROM tbUser WHERE email = @p0", _email);
        }

        /// <summary>
        /// The customers of the cases whose tasks are assigned to one of the technicians and whose
        /// dates overlap the period, in the mandator; one row per customer and technician.
        /// </summary>
        public DataTable LoadTaskCustomers(List<long> _technicianIds, DateTime _timeStart, DateTime _timeEnd, long _mandatorId)
        {
            return Query("SELECT DISTINCT u.tbUser_ID, u.boUserId, u.firstName, u.lastName, u.street, u.zipCode, u.city, u.businessPhone, u.mobilePhone, u.email, t.tbUser_ID AS tbTechnician_ID "
                + "FROM tbTask t JOIN tbSupportCase c ON c.tbTaskHeader_ID = t.tbTaskHeader_ID JOIN tbUser u ON u.tbUser_ID = c.tbCustomer_ID "
                + "WHERE t.tbUser_ID = ANY(@p0) AND t.tbMandator_ID = @p3 AND t.dateStart < @p2 AND t.dateEnd >= @p1 ORDER BY u.lastName, u.firstName",
                _technicianIds.ToArray(), _timeStart, _timeEnd, _mandatorId);
        }
    }
}
