/*
 * Drives the workflow of service calls: creating them from a stored task and case, assigning and
 * unassigning users, changing status, and saving them with their task, custom attributes and
 * attachment headers. Most write paths end in SaveServiceCallAndCustomAttributes, which saves the
 * task and then the call through the injected managers. Creation validates the inputs, saves an
 * attachment header, saves the call, and then links the case's configuration items and may add
 * service items. Setting a call to final can close its related support case once every service
 * call of that case is final.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;
using log4net;
using Spring.Dao;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    public class ServiceCallWorkflowManager : IServiceCallWorkflowManager
    {
        /// <summary>
        /// Logger for this class; it only records exceptions that are caught and tolerated.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(typeof (ServiceCallWorkflowManager));

        /// <summary>
        /// Collaborators are supplied through the write-only properties below and are used without
        /// null checks, so every one must be set before any method that needs it runs.
        /// </summary>
        private IAttachmentHeaderManager attachmentHeaderManager;
        private IConfigurationItemManager configurationItemManager;
        private ICustomAttributeGroupManager customAttributeGroupManager;
        private ICustomAttributeManager customAttributeManager;
        private ICustomAttributeHeaderDAO customAttributeHeaderDAO;
        private IGlobalSettings globalSettings;
        private IServiceCallConfigurationItemManager serviceCallConfigurationItemManager;
        private ISupportCaseConfigurationItemManager supportCaseConfigurationItemManager;

        private IConfigurationItemHistoryManager configurationItemHistoryManager;
        private IServiceCallItemManager serviceCallItemManager;
        private IServiceCallManager serviceCallManager;
        private IUserContextManager userContextManager;
        private ITaskManager taskManager;
        private ICaseWorkflowManager caseWorkflowManager;
        private IServiceCallHistoryManager serviceCallHistoryManager;
        private ICaseManager caseManager;
        public IAttachmentHeaderManager AttachmentHeaderManager { set { attachmentHeaderManager = value; } }

        public IConfigurationItemManager ConfigurationItemManager { set { configurationItemManager = value; } }

        public ICustomAttributeGroupManager CustomAttributeGroupManager { set { customAttributeGroupManager = value; } }

        public ICustomAttributeManager CustomAttributeManager
        {
            set { customAttributeManager = value; }
        }

        public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO
        {
            set { customAttributeHeaderDAO = value; }
        }

        public IUserContextManager UserContextManager { set { userContextManager = value; } }

        public IServiceCallConfigurationItemManager ServiceCallConfigurationItemManager
        {
            set { serviceCallConfigurationItemManager = value; }
        }

        public ISupportCaseConfigurationItemManager SupportCaseConfigurationItemManager
        {
            set { supportCaseConfigurationItemManager = value; }
        }


        public IConfigurationItemHistoryManager ConfigurationItemHistoryManager { set { configurationItemHistoryManager = value; } }

        public IServiceCallItemManager ServiceCallItemManager { set { serviceCallItemManager = value; } }

        public IServiceCallManager ServiceCallManager { set { serviceCallManager = value; } }

        public ITaskManager TaskManager { set { taskManager = value; } }

        public IGlobalSettings GlobalSettings { set { globalSettings = value; } }

        public ICaseWorkflowManager CaseWorkflowManager { set { caseWorkflowManager = value; } }

        public IServiceCallHistoryManager ServiceCallHistoryManager { get { return serviceCallHistoryManager; } set { serviceCallHistoryManager = value; } }

        public ICaseManager CaseManager
        {
            set { caseManager = value; }
        }

        /// <summary>
        /// Read from global settings on each access; items of type "m" are loaded from this group.
        /// </summary>
        public string MaterialCustomAttributeGroupBoId
        {
            get { return globalSettings.MaterialCustomAttributeGroupBoId; }
        }

        /// <summary>
        /// Read from global settings on each access; items of type "s" are loaded from this group.
        /// </summary>
        public string ServiceCustomAttributeGroupBoId
        {
            get { return globalSettings.ServiceCustomAttributeGroupBoId; }
        }

        public void RestoreServiceCall(ServiceCall _serviceCall)
        {
            // Writes the raw status value 6 directly, without going through ChangeStatus, so no
            // related case is closed and no comment is recorded.
            _serviceCall.Task.status = 6;
            SaveServiceCall(_serviceCall);
        }
        
        /// <summary>
        /// Claims ownership of the service call, or tells if the service call already belongs to the current user.
        /// </summary>
        /// <param name="_serviceCall">The serviceCall.</param>
        /// <returns>False if the serviceCall has another owner; true in all other cases.</returns>
        [Transaction]
        public bool AssignServiceCall(ServiceCall _serviceCall)
        {
            // The current user is read before the check so the same user serves both the ownership
            // comparison and the assignment.
            User currentUser = userContextManager.CurrentUser;
            if (_serviceCall.User != null)
            {
                // An owned call is never reassigned or saved. Ownership is compared by Id, so a
                // different User object with the same Id still counts as the current user.
                return _serviceCall.User.Id == currentUser.Id;
            }
            _serviceCall.User = currentUser;
            serviceCallManager.Save(_serviceCall);
            return true;
        }

        public void UnassignServiceCall(ServiceCall _serviceCall)
        {
            _serviceCall.User = null;
            serviceCallManager.Save(_serviceCall);
        }

        public string UpdateServiceCallAddresses(Case _incident)
        {
            // The second argument is passed through to the load as given.
            IList<ServiceCall> serviceCalls = serviceCallManager.LoadServiceCallsForCase(_incident, true);

            string serviceCallsAssignedToOtherUsers = string.Empty;

            foreach (ServiceCall serviceCall in serviceCalls)
            {
                // Calls that are unassigned or held by the current user are updated. Calls held by
                // anyone else are left untouched and only reported.
                if (serviceCall.User == null || serviceCall.User.Equals(userContextManager.CurrentUser))
                {
                    // The owner is cleared along with the address update, so the current user also
                    // gives up their own calls here.
                    serviceCall.User = null;
                    serviceCall.Customer = _incident.customer;
                    serviceCall.CustomerDelivery = _incident.customerDelivery;

                    SaveServiceCall(serviceCall);
                }
                else
                {
                    // Builds a space-separated list of skipped Ids with a leading space. For
                    // example, skipped calls 12 and 15 give " 12 15", and the result is empty when
                    // no call is skipped.
                    serviceCallsAssignedToOtherUsers = serviceCallsAssignedToOtherUsers + " " + serviceCall.Id;
                }
            }

            return serviceCallsAssignedToOtherUsers;
        }

        /// <summary>
        /// The result depends only on the current principal's role; the service call passed in is
        /// not consulted.
        /// </summary>
        public bool CheckAccessRights(ServiceCall _serviceCall)
        {
            bool mayView = false;

            IPrincipal currentPrincipal = userContextManager.CurrentPrincipal;

            if (currentPrincipal.IsInRole("ServiceCall.Display"))
            {
                mayView = true;
            }
            return mayView;
        }

        public bool CheckIfServiceCallAddressesMustBeUpdated(Case _incident)
        {
            // The check short-circuits: with no TaskHeader, neither the customer-change check nor
            // the count query runs. It is true only when the customer changed and at least one
            // service call is still uncompleted.
            return ((_incident.TaskHeader != null) && caseManager.CheckCustomerHasChanged(_incident)
                    && serviceCallManager.GetUncompletedServiceCallCount(_incident) > 0);
        }

        /// <summary>
        /// Virtual so a subclass can widen or narrow the set of read-only statuses.
        /// </summary>
        public virtual bool HasReadOnlyStatus(ServiceCall _serviceCall)
        {
            switch (_serviceCall.Task.status)
            {
                case TaskStatus.cancelled:
                case TaskStatus.final:
                // The raw value 7 is treated as read-only alongside the named statuses.
                case 7:
                case TaskStatus.readyForBilling:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Completing or rejecting is allowed in every status except complete.
        /// </summary>
        public bool IsPossibilityCompleteReject(ServiceCall _serviceCall)
        {
            int status = _serviceCall.Task.status;

            if (status == TaskStatus.complete)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a new ServiceCall as specified.
        /// </summary>
        /// <param name="_parentTask">The parent task to which the ServiceCall will belong.</param>
        /// <param name="_relatedCase">The case to which the ServiceCall will be related.</param>
        /// <returns>The newly created ServiceCall.</returns>
        [Transaction]
        public ServiceCall CreateServiceCall(Task _parentTask, Case _relatedCase)
        {
            // Both inputs are checked before anything is written, so a null or unsaved task or
            // case leaves no partial records.
            ValidateParentTask(_parentTask);
            ValidateRelatedCase(_relatedCase);

            ServiceCall call = CreateServiceCallFromTaskAndCase(_parentTask, _relatedCase);

            // The header is saved before it is attached, so the call refers to a stored header
            // when it is saved.
            AttachmentHeader newAttachmentHeader = new AttachmentHeader();
            attachmentHeaderManager.Save(newAttachmentHeader);
            call.AttachmentHeader = newAttachmentHeader;

            SaveServiceCall(call);
            // Runs after the call is saved, so the configuration-item relations, history entries
            // and service items created here refer to a stored call.
            PostProcessServiceCall(call, _relatedCase);

            return call;
        }

        [Transaction]
        public ServiceCallItem CreateServiceCallItem(ServiceCallItem _serviceCallItem)
        {
            // Only new items are accepted. An already persistent item throws rather than being
            // saved again.
            if (_serviceCallItem.isPersistent())
            {
                throw new InvalidOperationException("Use this method to save a non-persistent service call item for the first time.");
            }

            ConfigurationItem configurationItem = null;
            try
            {
                // No configuration item for the BoId surfaces as EmptyResultDataAccessException,
                // which is treated as "no match". The item is then saved with the values the
                // caller set.
                configurationItem = configurationItemManager.GetConfigurationItemByBoId(_serviceCallItem.BoServiceCallItemId);
            }
            catch (EmptyResultDataAccessException)
            {
                //an exception means that there is no CI this service call item's BoId points to
                configurationItem = null;
            }

            if (configurationItem != null)
            {
                // On a match, the item takes the configuration item's own BoId and its name as
                // description, replacing the caller's values.
                _serviceCallItem.BoServiceCallItemId = configurationItem.boConfigurationItemId;
                _serviceCallItem.ConfigurationItem = configurationItem;
                _serviceCallItem.Description = configurationItem.name;
            }

            serviceCallItemManager.Save(_serviceCallItem);

            return _serviceCallItem;
        }

        [Transaction]
        public void CreateServiceCallItems(ServiceCall _serviceCall, string _serviceCallItemType)
        {
            // A null type throws NullReferenceException inside the validity check, before any
            // loading.
            if (IsServiceCallItemTypeValid(_serviceCallItemType))
            {
                //retrieve BOs tied to the CustomAttributeGroup
                DateTime dateCreated = DateTime.UtcNow;
                // Items are taken from the custom attribute group that belongs to the type: the
                // material group for "m" and the service group for "s".
                IList<ConfigurationItemServiceReportView> items =
                    configurationItemManager.GetConfigurationItemServiceReportViews(GetCICustomAttributeGroupBoId(_serviceCallItemType));

                //save service call items
                ServiceCallItem serviceCallItem;
                foreach (ConfigurationItemServiceReportView item in items)
                {
                    serviceCallItem = new ServiceCallItem();

                    serviceCallItem.DateCreated = dateCreated;
                    serviceCallItem.BoServiceCallItemId = item.BoId;
                    serviceCallItem.Discriminator = _serviceCallItemType;
                    serviceCallItem.Quantity = item.Quantity;
                    serviceCallItem.Price = item.Price;
                    serviceCallItem.ServiceCall = _serviceCall;
                    CreateServiceCallItem(serviceCallItem);

                    // Each item gets a creation time 100 ms after the previous one, so items
                    // created in one pass keep a distinct order. For example, three items get T,
                    // T+100 ms and T+200 ms.
                    dateCreated = dateCreated.AddMilliseconds(100);
                }
            }
            else
            {
                // Any type not listed in ServiceCallItemType.ServiceCallItemTypes throws a plain
                // Exception naming the type.
                throw new Exception("Invalid serviceCallItemType: " + _serviceCallItemType + " provided.");
            }
        }

        public virtual void ChangeStatus(ServiceCall _serviceCall, int _status, string _comment)
        {
            // A null call or an unchanged status is a no-op: nothing is saved and no related case
            // is checked.
            if (_serviceCall == null || _serviceCall.Task.status == _status)
            {
                return;
            }
            // An empty comment keeps the task's existing comment instead of clearing it.
            if (!string.IsNullOrEmpty(_comment))
            {
                _serviceCall.Task.comment = _comment;
            }
            _serviceCall.Task.status = _status;
            SaveServiceCall(_serviceCall);

            // Runs after the save, so the check for whether all the case's calls are final sees
            // this call's new status.
            CloseRelatedCaseIfNecessary(_serviceCall);
        }

        private void CloseRelatedCaseIfNecessary(ServiceCall _serviceCall)
        {
            // The related case is only considered when this call has just become final and the
            // global setting enables closing cases together with their service calls.
            if ((TaskStatus.final.Equals(_serviceCall.Task.status)) && globalSettings.CloseCaseWithServiceCalls)
            {
                Case caze = null;

                try
                {
                    // A service call with no support case throws EmptyResultDataAccessException.
                    // This is logged at debug level and the method then does nothing.
                    caze = serviceCallManager.GetRelatedSupportCase(_serviceCall);
                }
                catch (EmptyResultDataAccessException exception)
                {
                    log.Debug("could not get a support case for the service call", exception);
                }

                if (caze != null)
                {
                    bool allServiceCallsAreFinal = serviceCallManager.AreAllServiceCallsFinal(caze);
                    if (allServiceCallsAreFinal)
                    {
                        // The case is unassigned and given the raw status value 3 only when every
                        // service call of the case is final.
                        caze.user = null;
                        caze.caseStatus = 3;
                        
                        try
                        {
                            caseWorkflowManager.SaveCase(caze);
                        }
                        catch (SendNotificationException exception)
                        {
                            // A failed notification is logged and swallowed, so the status change
                            // to final is not undone by it.
                            log.Debug("could not send email for case: " + caze.boSupportCaseId, exception);
                        }
                    }
                }
            }
        }

        public void CompleteServiceCall(ServiceCall _serviceCall, IList _customAttributes)
        {
            // ChangeStatus saves once, and this call saves again with the attributes. The
            // attributes are saved even when the status was already complete and ChangeStatus
            // returned early.
            ChangeStatus(_serviceCall, CalsaVel.Domain.TaskStatus.complete, string.Empty);
            SaveServiceCallAndCustomAttributes(_serviceCall, _customAttributes);
        }

        public void RejectServiceCall(ServiceCall _serviceCall, IList _customAttributes)
        {
            // Same two-step save as CompleteServiceCall, with the cancelled status.
            ChangeStatus(_serviceCall, CalsaVel.Domain.TaskStatus.cancelled, string.Empty);
            SaveServiceCallAndCustomAttributes(_serviceCall, _customAttributes);
        }

        public void CloseServiceCall(ServiceCall _serviceCall)
        {
            ChangeStatus(_serviceCall, CalsaVel.Domain.TaskStatus.final, string.Empty);
        }

        public void SetReadyForBillingServiceCall(ServiceCall _serviceCall)
        {
            ChangeStatus(_serviceCall, CalsaVel.Domain.TaskStatus.readyForBilling, string.Empty);
        }

        [Transaction]
        public virtual void SaveServiceCall(ServiceCall _serviceCall)
        {
            // Passing null skips custom attributes, so only the task and the call are saved.
            SaveServiceCallAndCustomAttributes(_serviceCall, null);
        }

        [Transaction]
        public virtual void SaveServiceCallAndCustomAttributes(ServiceCall _serviceCall, IList _customAttributes)
        {
            // Null or empty attribute lists leave the custom attribute header untouched.
            if ((_customAttributes != null) && (_customAttributes.Count > 0))
            {
                SaveServiceCallCustomAttributes(_serviceCall, _customAttributes);
            }

            // The task is saved before the call that references it.
            taskManager.SaveTask(_serviceCall.Task);
            serviceCallManager.Save(_serviceCall);
        }

        /// <summary>
        /// Both entities are loaded by Id first, so the relation is updated on stored instances
        /// rather than on caller-supplied objects.
        /// </summary>
        public void SaveServiceCallAndUserConfigurationItemRelation(long _serviceCallId, long _configurationItemId)
        {
            ConfigurationItem configurationItem = configurationItemManager.GetConfigurationItemById(_configurationItemId);
            ServiceCall serviceCall = serviceCallManager.GetServiceCallById(_serviceCallId);
            serviceCallConfigurationItemManager.Update(serviceCall, configurationItem);
        }

        public void EnsureAttachmentHeaderExists(ServiceCall _serviceCall)
        {
            // Creates missing headers in memory, saves any that are unsaved, and saves the call
            // only if a header was saved. For example, a stored AttachmentHeader and a null
            // ServiceCallAttachmentHeader lead to one new header saved and then the call saved.
            CreateAttachmentHeadersIfNeeded(_serviceCall);
            bool hadToChange = SaveAttachmentHeadersIfRequired(_serviceCall);

            if (hadToChange)
            {
                SaveServiceCall(_serviceCall);
            }
        }

        /// <summary>
        /// Both headers must be non-null here, which CreateAttachmentHeadersIfNeeded guarantees
        /// when it runs first.
        /// </summary>
        private bool SaveAttachmentHeadersIfRequired(ServiceCall _serviceCall)
        {
            bool hadToChange = false;
            if (!_serviceCall.AttachmentHeader.isPersistent())
            {
                attachmentHeaderManager.Save(_serviceCall.AttachmentHeader);
                hadToChange = true;
            }

            if (!_serviceCall.ServiceCallAttachmentHeader.isPersistent())
            {
                attachmentHeaderManager.Save(_serviceCall.ServiceCallAttachmentHeader);
                hadToChange = true;
            }
            return hadToChange;
        }

        private void CreateAttachmentHeadersIfNeeded(ServiceCall _serviceCall)
        {
            if (_serviceCall.AttachmentHeader == null)
            {
                _serviceCall.AttachmentHeader = new AttachmentHeader();
            }

            if (_serviceCall.ServiceCallAttachmentHeader == null)
            {
                _serviceCall.ServiceCallAttachmentHeader = new AttachmentHeader();
            }
        }

        private static void ValidateParentTask(Persistent _parentTask)
        {
            if (_parentTask == null)
            {
                // A null argument throws NullReferenceException with the parameter name as its
                // message.
                throw new NullReferenceException("parentTask");
            }
            // The task must already be stored because the new call is tied to it through its Id.
            if (!_parentTask.isPersistent())
            {
                throw new InvalidOperationException("The task should be persistent so that its ID may be used.");
            }
        }

        private static void ValidateRelatedCase(Persistent _relatedCase)
        {
            if (_relatedCase == null)
            {
                throw new NullReferenceException("relatedCase");
            }
            if (!_relatedCase.isPersistent())
            {
                throw new InvalidOperationException("The case should be persistent so that its ID may be used.");
            }
        }

        private static ServiceCall CreateServiceCallFromTaskAndCase(Task _parentTask, Case _relatedCase)
        {
            // The new call copies the customer and delivery customer from the case. It has no
            // user, and no attachment header yet.
            return new ServiceCall{Task = _parentTask, Customer = _relatedCase.customer, CustomerDelivery = _relatedCase.customerDelivery};
        }

        private void AddConfigurationItemRelations(ServiceCall _call, Case _relatedCase)
        {
            // Null entries and entries without a configuration item are skipped. Each remaining
            // item gets a relation to the call plus a history entry.
            IList items = supportCaseConfigurationItemManager.LoadAllSupportCaseConfigurationItemsOfCase(_relatedCase);
            foreach (SupportCaseConfigurationItem item in items)
            {
                if ((item != null) && (item.ConfigurationItem != null))
                {
                    AddConfigurationItemRelation(_call, item.ConfigurationItem);
                }
            }
        }

        [Transaction]
        private void AddConfigurationItemRelation(ServiceCall _serviceCall, ConfigurationItem _configurationItem)
        {
            // The relation is created first, then the configuration item's history entry for the
            // new service call.
            serviceCallConfigurationItemManager.CreateServiceCallConfigurationItem(_serviceCall, _configurationItem);
            configurationItemHistoryManager.CreateConfigurationItemHistoryEntryOnServiceCallCreated(_configurationItem, _serviceCall);
        }

        private void SaveServiceCallCustomAttributes(ServiceCall _serviceCall, IList _customAttributes)
        {
            if ((_customAttributes != null) && (_customAttributes.Count > 0))
            {
                EnsureServiceCallAttributeHeader(_serviceCall);
                // The header is ensured and saved first, so the attributes are attached to a
                // stored header. The call's Id and the owner class "ServiceCall" go along with
                // them.
                customAttributeManager.SetCustomAttributes(_serviceCall.CustomAttributeHeader, _customAttributes, _serviceCall.Id, "ServiceCall");
            }
        }

        private void EnsureServiceCallAttributeHeader(ServiceCall _serviceCall)
        {
            // A missing header is created and given the default "ServiceCall" group of the current
            // user's role's mandator.
            if (_serviceCall.CustomAttributeHeader == null)
            {
                _serviceCall.CustomAttributeHeader = new CustomAttributeHeader();
                try
                {
                    _serviceCall.CustomAttributeHeader.CustomAttributeGroup =
                        customAttributeGroupManager.GetDefaultCustomAttributeGroupByOwnerClass("ServiceCall",
                                                                                               userContextManager.CurrentUser.currentRole.
                                                                                                   mandator);
                }
                catch (EmptyResultDataAccessException)
                {
                }
            }
            // The header is saved on every call, whether it is new or existing.
            customAttributeHeaderDAO.SaveCustomAttributeHeader(_serviceCall.CustomAttributeHeader);
        }

        private bool IsServiceCallItemTypeValid(string _serviceCallItemType)
        {
            bool retVal = false;
            //	check type of ci that should be loaded:
            foreach (string type in ServiceCallItemType.ServiceCallItemTypes)
            {
                // The loop does not stop at a match. The result is true if any listed type equals
                // the given one.
                if (_serviceCallItemType.Equals(type))
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        private string GetCICustomAttributeGroupBoId(string _serviceCallItemType)
        {
            string retVal = string.Empty;
            //	check type of ci that should be loaded:
            if (_serviceCallItemType == "m")
            {
                retVal = MaterialCustomAttributeGroupBoId;
            }
            else if (_serviceCallItemType == "s")
            {
                retVal = ServiceCustomAttributeGroupBoId;
            }
            return retVal;
        }

        private void PostProcessServiceCall(ServiceCall _call, Case _relatedCase)
        {
            AddConfigurationItemRelations(_call, _relatedCase);
            // The flag is read from the mandator of the current user's current role. When it is
            // set, a service item ("s") is created for every entry of the service group.
            if (userContextManager.CurrentUser.currentRole.mandator.DisplayAllServicesInServiceCall)
            {
                CreateServiceCallItems(_call, "s");
            }
        }
    }
}
