using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;

using CalsaVel.Domain;
using CalsaVel.Data;

using CalsaVel.Support;

using Spring.Transaction.Interceptor;
using Spring.Transaction.Support;
using Spring.Context;
using Spring.Context.Support;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
	public class CustomerManager : UserManager, ICustomerManager
	{
        /// <summary>
        /// This hides the base class log, so messages from this class are logged under the
        /// CustomerManager logger.
        /// </summary>
        protected new ILog log = LogManager.GetLogger(typeof(CustomerManager));
        #region variables

        protected ICustomAttributeGroupManager customAttributeGroupManager;
        
        protected ICustomAttributeManager customAttributeManager;

        private ICustomerDAO customerDAO;

        private IRoleManager roleManager;

        protected IUserConfigurationItemManager userConfigurationItemManager;

        private ICustomAttributeHeaderDAO customAttributeHeaderDAO; 
        #endregion

        #region properties

        public ICustomAttributeGroupManager CustomAttributeGroupManager
        {
            set { customAttributeGroupManager = value; }
        }

        public ICustomAttributeManager CustomAttributeManager
        {
            set { customAttributeManager = value; }
        }

        public ICustomerDAO CustomerDAO
        {
            set { customerDAO = value; }
        }

        public IRoleManager RoleManager
        {
            set { roleManager = value; }
        }

        public IUserConfigurationItemManager UserConfigurationItemManager
        {
            set { userConfigurationItemManager = value; }
        }

       /// <summary>
		/// setter to inject the customattributeheader dao
		/// </summary>        
		public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO
		{
			set { customAttributeHeaderDAO = value; }
		}

        #endregion  


        public Customer GetCustomerById(long _id)
        {
            return customerDAO.LoadById(_id);
        }       

        public virtual Customer GetCustomerByExternalContactNumber(string _externalContactNumber)
        {
            return customerDAO.LoadByExternalContactNumber(_externalContactNumber);
        }

        public virtual void SaveCustomer(Customer _customer, IList _customAttributes)
        {
            // Customers that poll e-mails need an identification parameter. A random GUID is
            // assigned only when none is set.
            if (_customer.pollEmails && string.IsNullOrEmpty(_customer.customerIdentificationParameter))
            {
                _customer.customerIdentificationParameter = Guid.NewGuid().ToString();
            }

            // Creation date and Activated status are set only on the first save. Later saves keep
            // the status, for example the New status set by registration.
            if (!_customer.isPersistent())
            {
                _customer.dateCreated = DateTime.UtcNow;
                _customer.status = (int)Status.Active;
            }
            _customer.dateLastChanged = DateTime.UtcNow;

            UpdateSearchPhone(_customer);

			// With no attributes the header is neither created nor saved.
			if (_customAttributes != null && _customAttributes.Count > 0)
            {
                EnsureCustomerAttributeHeader(_customer);
				customAttributeManager.SetCustomAttributes(_customer.customAttributeHeader, _customAttributes, _customer.Id, "Customer");
            }

			customerDAO.Save(_customer);

            // The bo id is generated after the first save. The customer is then saved a second
            // time through the user DAO to store that id.
            if (string.IsNullOrEmpty(_customer.boUserId))
            {
                _customer.boUserId = GenerateBoId(_customer);
                userDAO.Save(_customer);
            }

        }

        private void EnsureCustomerAttributeHeader(Customer _customer)
        {
            // A new header gets the default Customer group. If no default group exists, the header
            // is saved without a group.
            if (_customer.customAttributeHeader == null)
            {
                _customer.customAttributeHeader = new CustomAttributeHeader();
                try
                {
                    _customer.customAttributeHeader.CustomAttributeGroup = customAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass("Customer", null);
                }
                catch (Spring.Dao.EmptyResultDataAccessException) { }
            }
            // The header is saved even when it already existed, so it is persistent before the
            // attributes are attached to it.
            customAttributeHeaderDAO.SaveCustomAttributeHeader(_customer.customAttributeHeader);
        }

        [Transaction()]
        public void SaveUserRegistration(Customer _customer, IList _roles, IList _supportTeams, IList _customAttributes)
        {
            // This value is the key that ActivateUserByRegistrationIdentificationParameter later
            // uses to find the user.
            _customer.registrationIdentificationParameter = Guid.NewGuid().ToString();

            //set the role of the customer (not nice without a wizard)

            for (int i = 0; i < _roles.Count; i++)
            {
                long roleID = Convert.ToInt64(_roles[i]);
                Role depot = roleManager.GetRoleById(roleID);

                // One non-customer role is enough to give the discriminator "U".
                if (!depot.isCustomerRole)
                {
                    _customer.discriminator = "U";
                }
                
                //set the first role as default role
                if (i == 0)
                {
                    _customer.currentRole = depot;
                }
            }

            // Set after the role loop. SaveCustomer does not change the status of a non-persistent
            // customer apart from the Activated default, and this value marks the customer as
            // awaiting activation.
            _customer.status = (int) Status.Locked;

            //insert the user triggering the registration
            this.UserContextManager.CurrentUser = _customer;
            
			try
            {
            //save the user insert his depots 
            SaveUser(_customer, _roles, _supportTeams, null, null);
		    //save the customer
		    SaveCustomer(_customer, _customAttributes);
			communicationManager.SendNotificationUserRegistrationConfirmation(_customer);
			}
			finally
			{
			//The UserContextManager instantly expires.
			this.UserContextManager.CurrentUser = null;
      }
        }

        public void ActivateUserByRegistrationIdentificationParameter(string _parameter)
			{
            // A null or empty parameter does nothing. Otherwise the user is activated and the
            // parameter is cleared, so the same value cannot be used again.
            if (!string.IsNullOrEmpty(_parameter))
            {
                User user = userDAO.LoadByRegistrationIdentificationParameter(_parameter);
                user.status = (int)Status.Active;

                user.registrationIdentificationParameter = string.Empty;

                SaveUser(user);
            }
        }

        public void DeleteCustomer(Customer _customer)
        {
			customerDAO.Delete(_customer);
		}

        public DataTable GetCustomerByIdAndWrapIntoDataTable(long _id)
            {
                return customerDAO.LoadByIdAndWrapIntoDataTable(_id);
            }

        /// <summary>
        /// Merges a first customer into a second customer in following order:
        /// 1) removal of first customer's UserConfigurationItems which have the
        /// same assignments as UsersUserConfigurationItem of the second customer
        /// 2) calls the dao method MergeFirstEndUserIntoSecondEndUser()
        /// The UsersUserConfigurationItem of the first customer will follow the first customer, because
        /// the cis can not be differed from each other.
        /// Removes the first customer's UserConfigurationItems which have the
        /// same assignments as UsersUserConfigurationItem of the second customer
        /// </summary>
        /// <param name="_firstCustomer">The customer that should be merged into the
        /// second customer.</param>
        /// <param name="_secondCustomer">The customer that gets the merged informations.</param>
        [Transaction()]
        public void MergeFirstCustomerIntoSecondCustomer(Customer _firstCustomer, Customer _secondCustomer)
        {
            //remove the first customer's UserConfigurationItems which have the
            //same assignments as UsersUserConfigurationItem of the second customer
            userConfigurationItemManager.DeleteUserCIsFromFirstUserForSecondUserWithSameCI(
                _firstCustomer, _secondCustomer);
            //call the method in customerDAO
            customerDAO.MergeFirstCustomerIntoSecondCustomer(_firstCustomer, _secondCustomer);
        }
        
        /// <summary>
        /// Load a specific customer by email.
        /// </summary>
        /// <param name="_email"></param>
        public Customer GetCustomerByEMail(string _email)
        {
            return customerDAO.LoadByEmail(_email);
        }

        /// <summary>
        /// Retrieves an entity of type BusinessAssociate that has relation to customer.
        /// </summary>
        /// <param name="_customer">The customer has relation to an entity of type BusinessAssociate.</param>
        /// <returns>An entity of type BusinessAssociate.</returns>
        public Customer GetBusinessAssociateForCustomer(Customer _customer)
        {
            Customer businessAssociate = null;

            // A missing or ambiguous business associate is logged as a warning and results in
            // null. Other exceptions propagate.
            if (_customer != null && !string.IsNullOrEmpty(_customer.externalBusinessAssociateNumber))
            {
                try
                {
                    businessAssociate = customerDAO.LoadByExternalContactNumber(_customer.externalBusinessAssociateNumber);
                }
                catch (Spring.Dao.EmptyResultDataAccessException)
                {
                    // no businessAssociate found
                    log.WarnFormat("No BusinessAssociate with contactNumber {0} was found, for Customer with contactNumber {1} and ID {2}. Resulting in no associate to be assigned.",
                                   _customer.externalBusinessAssociateNumber, 
                                   _customer.externalContactNumber, 
                                   _customer.Id);
                }
                catch (Spring.Dao.IncorrectResultSizeDataAccessException)
                {
                    // more than one businessAssociate found
                    log.WarnFormat("Multiple BusinessAssociates with contactNumber {0} were found, for Customer with contactNumber {1} and ID {2}. Resulting in no associate to be assigned.",
                                   _customer.externalBusinessAssociateNumber,
                                   _customer.externalContactNumber, 
                                   _customer.Id);
                }
            }

            return businessAssociate;
        }

        /// <summary>
        /// Get data for Days of Task Report "display customers today in Followup Period or today assigned or Fixed on Appointments".
        /// </summary>
        /// <param name="_technicianIDs"></param>
        /// <param name="_timeStart"></param>
        /// <param name="_timeEnd"></param>
        /// <param name="_currentUser"></param>
        /// <returns></returns>
        public DataTable GetTaskCustomers(List<long> _technicianIDs, DateTime _timeStart, DateTime _timeEnd, User _currentUser)
        {
            return customerDAO.LoadTaskCustomers(_technicianIDs, _timeStart, _timeEnd, _currentUser.currentRole.mandator.Id);
        }


        #region implementation of abstract methods from UserManager
        
       
        /// <summary>
        /// Load all Customers. Used to generate an CSV-Export.
        /// </summary>
        /// <param name="_startDate"></param>
        /// <param name="_endDate"></param>
        /// <returns>DataTable to be exported</returns>
        public override DataTable GetRawDataExport(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForGUI)
        {
            return userDAO.GetRawDataExport(_startDate, _endDate, "<>", _sortColumn, _sortOrder, _prepareForGUI);
        }
        #endregion

        /// <summary>
        /// Returns a Customer-Object filled with pricing/agreement informations and still empty username and password 
        /// which will be taken from _originalCustomer (copy-ctor)
        /// </summary>
        /// <param name="_originalCustomer"></param>
        /// <returns></returns>
        public virtual Customer CreateNewContactForCustomer(Customer _originalCustomer)
        {
            // Only company, locale, address and notification settings are copied. Identity, login
            // and custom attributes start empty, and oldCompanyName is set only when a company
            // exists.
            Customer newCustomer = new Customer();
            newCustomer.company = _originalCustomer.company;
            newCustomer.locale = _originalCustomer.locale;
            if (_originalCustomer.company != null)
            {
                newCustomer.oldCompanyName = _originalCustomer.company.CompanyName;
            }
            newCustomer.street = _originalCustomer.street; 
            newCustomer.zipCode = _originalCustomer.zipCode; 
            newCustomer.city = _originalCustomer.city; 
            newCustomer.country = _originalCustomer.country; 
            newCustomer.emailNotification = _originalCustomer.emailNotification; 
            newCustomer.escalationEmails = _originalCustomer.escalationEmails;
            newCustomer.pollEmails = _originalCustomer.pollEmails; 
            newCustomer.smsNotification = _originalCustomer.smsNotification; 
            return newCustomer;
        }

    }
}
