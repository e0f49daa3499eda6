/*
 * Declares customer operations on top of IUserManager. Customers can be looked up by id, external
 * contact number or e-mail, and saved with their custom attributes. Other members merge two
 * customers, create a contact from an existing customer, register users with roles, teams and
 * attributes, and activate a registration by a string identifier. DataTable reports cover tasks
 * and raw data exports.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Domain;
using System.Collections.Generic;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICustomerManager.
	/// </summary>
	public interface ICustomerManager:IUserManager
	{
		Customer GetCustomerById(long _id);
        Customer GetCustomerByExternalContactNumber(string _externalContactNumber);
		void SaveCustomer(Customer _customer, IList _customAttributes);
		DataTable GetCustomerByIdAndWrapIntoDataTable(long _id);
		/// <summary>
		/// Argument order matters: the first customer goes into the second.
		/// </summary>
		void MergeFirstCustomerIntoSecondCustomer(Customer _firstCustomer, Customer _secondCustomer);
		Customer GetCustomerByEMail(String _email);
		Customer GetBusinessAssociateForCustomer(Customer _customer);
		DataTable GetTaskCustomers(List<long> _technicianIds, DateTime _timeStart, DateTime _timeEnd, User _currentUser);
		DataTable GetRawDataExport(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForGUI);
		Customer CreateNewContactForCustomer(Customer _originalCustomer);
		void SaveUserRegistration(Customer _customer, IList _roles, IList _supportTeams, IList _customAttributes);
		void ActivateUserByRegistrationIdentificationParameter(string _guid);
	}
}
