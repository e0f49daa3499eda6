/*
 * Works out which contact person and location linked to a configuration item differ from those
 * already on a case or service call, and puts only those into an ApplyCustomersFromCIModel for the
 * view. The Case and ServiceCall overloads just pull the current pair and pass it on to the
 * general overload.
 */
using System.Collections.Generic;
using System.Linq;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.UI.Model;

namespace CalsaVel.UI.Controller
{
    public class ApplyCustomerFromCIController : Controller<ApplyCustomersFromCIModel>
    {
        public IUserConfigurationItemManager UserConfigurationItemManager { get; set; }
        public ICustomerManager CustomerManager { get; set; }

        public void SetModel(IView<ApplyCustomersFromCIModel> _view, Case _incident, long _configurationItemId)
        {
            SetModel(_view, _incident.customer, _incident.customerDelivery, _configurationItemId);
        }

        public void SetModel(IView<ApplyCustomersFromCIModel> _view, ServiceCall _serviceCall, long _configurationItemId)
        {
            SetModel(_view, _serviceCall.Customer, _serviceCall.CustomerDelivery, _configurationItemId);
        }

        public void SetModel(IView<ApplyCustomersFromCIModel> _view, Customer _currentContactPerson, Customer _currentLocation, long _configurationItemId)
        {
            ApplyCustomersFromCIModel model = new ApplyCustomersFromCIModel();
            List<UserConfigurationItem> userConfigurationItemList = UserConfigurationItemManager.GetContactPersonAndLocationUserCIByConfigurationItemId(_configurationItemId);
            // Only the first entry of each relation type counts; when there is none,
            // FirstOrDefault gives null and that side of the model stays null.
            UserConfigurationItem newContactPerson = userConfigurationItemList.Where(c => c.RelationType.Equals("ASP")).FirstOrDefault();
            UserConfigurationItem newLocation = userConfigurationItemList.Where(c => c.RelationType.Equals("POS")).FirstOrDefault();
            
            // A link that already points at the current customer is skipped, so the view only sees
            // changes; a differing customer is reloaded by id through CustomerManager.
            if (newContactPerson != null && !newContactPerson.User.Equals(_currentContactPerson))
            {
                model.ContactPerson = CustomerManager.GetCustomerById(newContactPerson.User.Id);
            }

            if (newLocation != null && !newLocation.User.Equals(_currentLocation))
            {
                model.Location = CustomerManager.GetCustomerById(newLocation.User.Id);
            }

            SetModel(_view, model);
        }
    }
}
