using System.Data;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Provides access to the database for Customer instances.
	/// </summary>
	public interface ICustomerDAO
	{
		/// <summary>
		/// Loads a Customer by its given Id
		/// </summary>
		/// <param name="_id">Customer Id</param>
		/// <returns>corresponding Customer instance</returns>
		Customer LoadById(long _id);
		/// <summary>
		/// Loads a Customer by its given external contact number.
		/// </summary>
		/// <param name="_externalContactNumber">Values of CalsaVel.Config "MandatorId"</param>
		/// <returns>corresponding Customer instance reference</returns>
		Customer LoadByExternalContactNumber(string _externalContactNumber);
		/// <summary>
		/// Saves or updates the given Customer instance in DB
		/// </summary>
		/// <param name="_customer">Customer instance reference</param>
		void Save(Customer _customer);
		/// <summary>
		/// Deletes the given Customer from the DB.
		/// </summary>
		/// <param name="_customer">Customer instance reference</param>
		void Delete(Customer _customer);		
		/// <summary>
		/// Loads a Customer by its given Id and materialize the instance in a DataTable.
		/// id as column "Id" and totalEntries as column "TotalEntries".
		/// </summary>
		/// <param name="_id">Customer Id</param>
		/// <returns>holding the values of the Customer instance</returns>
		DataTable LoadByIdAndWrapIntoDataTable(long _id);
		/// <summary>
		/// Merges firstCustomer into secondCustomer, Customer has one-to-many with
		/// userproxyprovider, cases, SRs and Problems.
		/// </summary>
		/// <param name="_firstCustomer"></param>
		/// <param name="_secondCustomer"></param>
		void MergeFirstCustomerIntoSecondCustomer(Customer _firstCustomer, Customer _secondCustomer);
		/// <summary>
		/// Loads a Customer by its given email.
		/// </summary>
		/// <param name="_email">Email</param>
		/// <returns>corresponding Customer instance reference</returns>
		Customer LoadByEmail(string _email);
		/// <summary>
		/// Gets a list of customer that the selected technicians are working with.
		/// </summary>
		/// <param name="_technicianIds"></param>
		/// <param name="_timeStart"></param>
		/// <param name="_timeEnd"></param>
		/// <param name="_mandatorId"></param>
		/// <returns></returns>
		DataTable LoadTaskCustomers(List<long> _technicianIds, System.DateTime _timeStart, System.DateTime _timeEnd, long _mandatorId);
	}
}
