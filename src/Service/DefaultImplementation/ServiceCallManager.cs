/*
 * Service-call operations built on the injected IServiceCallDAO, covering loading, counting and
 * saving. It also checks the status of a support case's service calls, looks up signatures through
 * the attachment manager and builds task search filters. The status checks pass fixed lists of
 * integer status codes to DAO count queries. The filter builders start from the default filters
 * (the current user's mandator plus "ServiceCallNotNull"), then add a company or customer filter
 * and, when one is given, a configuration item filter. All four properties must be injected before
 * use.
 */
using System.Collections;
using System.Collections.Generic;
using CalsaVel;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Support.Collection;
using CalsaVel.Service;
using CalsaVel.Data;
using log4net;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    public class ServiceCallManager: IServiceCallManager
    {
        /// <summary>
        /// The logger is registered under ServiceCallWorkflowManager's type, so its messages appear
        /// under that logger name.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(typeof(ServiceCallWorkflowManager));


        public IServiceCallDAO ServiceCallDAO
        {
            get;
            set;
        }


        public IAttachmentManager AttachmentManager
        {
            get;
            set;
        }

        public IMetaSearch TaskMetaSearch
        {
            get;
            set;
        }

        public IUserContextManager UserContextManager
        {
            get;
            set;
        }


        public ServiceCall GetServiceCallById(long _id)
        {
            return ServiceCallDAO.LoadById(_id);
        }


        public ServiceCall GetServiceCallByTaskId(long _taskId)
        {
            return ServiceCallDAO.LoadByTaskId(_taskId);
        }


        public Case GetRelatedSupportCase(ServiceCall _serviceCall)
        {
            Case result = null;
            // Returns null without a DAO call unless the service call, its Task and that Task's
            // TaskHeader are all present.
            if (_serviceCall != null && _serviceCall.Task != null && _serviceCall.Task.TaskHeader != null)
            {
                result = ServiceCallDAO.LoadRelatedSupportCase(_serviceCall);
            }
            return result;
        }


        public List<ServiceCall> LoadServiceCallsForCase(Case _case, bool _onlyUncompleted)
        {
            // When _onlyUncompleted is false, null is passed as the status list.
            return ServiceCallDAO.LoadServiceCallsForCase(_case, _onlyUncompleted ? GetUncompletedServiceCallStatus() : null);
        }

        public int GetUncompletedServiceCallCount(Case _supportCase)
        {
            return ServiceCallDAO.CountServiceCallsForCaseInStatus(_supportCase, GetUncompletedServiceCallStatus());
        }

        /// <summary>
        /// A new list is built on each call, so a caller may change it without affecting later
        /// calls; these two codes define "uncompleted" for both LoadServiceCallsForCase and
        /// GetUncompletedServiceCallCount.
        /// </summary>
        public List<int> GetUncompletedServiceCallStatus()
        {
            return new List<int>(new[] {
                    6,
                    0                     
                });
        }

        /// <summary>
        /// True when the DAO counts no service calls of the case outside the three listed status
        /// codes; a case with no service calls at all also gives true, because the count is then
        /// zero.
        /// </summary>
        public virtual bool AreAllServiceCallsFinal(Case _supportCase)
        {
            List<int> serviceCallStates = new List<int>();
            serviceCallStates.Add(4);
            serviceCallStates.Add(7);
            serviceCallStates.Add(2);
            return AreAllServiceCallsInStatus(_supportCase, serviceCallStates);
        }

        private bool AreAllServiceCallsInStatus(Case _supportCase, List<int> _statusList)
        {
            return ServiceCallDAO.CountServiceCallsForCaseNotInStatus(_supportCase, _statusList) == 0;
        }


        public void Save(ServiceCall _serviceCall)
        {
            ServiceCallDAO.Save(_serviceCall);
        }

        
        public IList GetServiceCallsForDeletion(bool _excludeAlreadyQueued)
        {
            return ServiceCallDAO.GetServiceCallsForDeletion(_excludeAlreadyQueued);
        }


        public IList GetAssignedServiceCallsOfLoggedOutUsers(List<long> _loggedInUserIds)
        {
            return ServiceCallDAO.LoadAssignedServiceCallsOfLoggedOutUsers(_loggedInUserIds);
        }


        /// <summary>
        /// A call counts as signed exactly when GetSignatureAttachment finds an attachment.
        /// </summary>
        public bool IsServiceCallSigned(ServiceCall _serviceCall)
        {
            bool result = false;
            Attachment attachment = GetSignatureAttachment(_serviceCall);
            if (attachment != null)
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// The signature is looked up under the call's hidden attachment header with the key
        /// "signature" followed by the call's Id, e.g. "signature42" for Id 42. Without a hidden
        /// header, or when the lookup reports no match, null is returned, and the missing case is
        /// logged at Info level.
        /// </summary>
        public Attachment GetSignatureAttachment(ServiceCall _serviceCall)
        {
            Attachment attachment = null;
            if (_serviceCall.HiddenAttachmentHeader != null)
            {
                try
                {
                    attachment = AttachmentManager.GetAttachmentByHeaderIdBoId(_serviceCall.HiddenAttachmentHeader.Id, "signature" + _serviceCall.Id);
                }
                catch (Spring.Dao.EmptyResultDataAccessException ex)
                {
                    log.Info("IsServiceCallSigned() failed, No Signature for Service Call" + _serviceCall.Id + "found ", ex);
                }
            }
            return attachment;
        }

        public CustomAttributeHeader GetCustomAttributeHeaderOfCaseByServiceCall(ServiceCall _serviceCall)
        {
            return ServiceCallDAO.LoadCustomAttributeHeaderOfCaseByServiceCall(_serviceCall);
        }

        #region ServiceCall Search Filter methods

        public void CreateDefaultSearchFilter(ISearch _search)
        {
            IMetaFilter managerFilter = TaskMetaSearch.MetaFilters["Mandator"];
            FilterParameterCollection filterParameters = managerFilter.CreateBlankParameters();
            // Reads the mandator from the current user's current role and narrows its Id to int
            // for the filter parameter.
            filterParameters["MandatorID"].Value = (int)UserContextManager.CurrentUser.currentRole.mandator.Id;
            _search.AddFilter("Mandator", filterParameters);

            IMetaFilter noCompanyFilter = TaskMetaSearch.MetaFilters["ServiceCallNotNull"];
            _search.AddFilter("ServiceCallNotNull", noCompanyFilter.CreateBlankParameters());
        }


        public void CreateServiceCallSearchFilter(ISearch _search, Company _company, long _configurationItemId)
        {
            CreateDefaultSearchFilter(_search);

            // Any existing company filter is removed first, so repeated calls on the same search
            // leave only the latest company.
            _search.RemoveFilterByName("ServiceCallCompany");
            _search.AddFilterWithParameter("ServiceCallCompany", "CompanyID", _company.Id, TaskMetaSearch);

            AddConfigurationItemFilter(_search, _configurationItemId);
        }


        public void CreateServiceCallSearchFilter(ISearch _search, Customer _customer, long _configurationItemId)
        {
            CreateDefaultSearchFilter(_search);
            // Any existing customer filter is removed first, so the search holds only the latest
            // customer.
            _search.RemoveFilterByName("ServiceCallCustomer");
            _search.AddFilterWithParameter("ServiceCallCustomer", "CustomerID", _customer.Id, TaskMetaSearch);

            AddConfigurationItemFilter(_search, _configurationItemId);
        }

        private void AddConfigurationItemFilter(ISearch _search, long _configurationItemId)
        {
            // A configuration item id of 0 means none was chosen, and then no filter is added.
            if (_configurationItemId != 0)
            {
                IMetaFilter metaFilter = TaskMetaSearch.MetaFilters["ConfigurationItem"];
                IMetaFilter metaFilterById = metaFilter.ChildMetaFilters["ID"];

                FilterParameterCollection parameters = metaFilterById.CreateBlankParameters();
                // The long id is narrowed to int for the filter parameter.
                parameters["ConfigurationItemID"].Value = (int)_configurationItemId;

                _search.AddFilter("ConfigurationItem", "ID", parameters);
            }
        }

        #endregion

    }
}
