/*
 * Declares the service call service: lookup by id or task id, saving, the related support case and
 * its custom attribute header, per-case listings and counts of uncompleted calls, and signature
 * checks. It also covers deletion candidates, assigned calls of logged-out users, and search
 * filter setup for an ISearch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface IServiceCallManager
    {
        /// <summary>
        /// Get single entity
        /// </summary>
        /// <param name="_id">Primary key</param>
        /// <returns>Single entity or null</returns>
        ServiceCall GetServiceCallById(long _id);

        ServiceCall GetServiceCallByTaskId(long _taskId);

        /// <summary>
        /// Save single entity
        /// </summary>
        /// <param name="_serviceCall">Entity to save</param>
        [Obsolete("The method should not be called directly from the Front-End. ServiceCallWorkflowManager should be used instead")]
        void Save(ServiceCall _serviceCall);

        /// <summary>
        /// The flag excludes calls already queued for deletion from the returned IList.
        /// </summary>
        IList GetServiceCallsForDeletion(bool _excludeAlreadyQueued);
        
        IList GetAssignedServiceCallsOfLoggedOutUsers(List<Int64> _loggedInUserIds);

        Case GetRelatedSupportCase(ServiceCall _serviceCall);

        List<ServiceCall> LoadServiceCallsForCase(Case _case, bool _onlyNonCompleted);

        int GetUncompletedServiceCallCount(Case _supportCase);

        /// <summary>
        /// Returns the status values counted as uncompleted, as a List of int.
        /// </summary>
        List<int> GetUncompletedServiceCallStatus();

        bool AreAllServiceCallsFinal(Case _supportCase);

        bool IsServiceCallSigned(ServiceCall _currentServiceCall);

        Attachment GetSignatureAttachment(ServiceCall _serviceCall);
        
        CustomAttributeHeader GetCustomAttributeHeaderOfCaseByServiceCall(ServiceCall _serviceCall);
        
        void CreateDefaultSearchFilter(ISearch _search);
        /// <summary>
        /// Both overloads add service call filters to an ISearch for a company or a customer, plus
        /// an Int64 configuration item id.
        /// </summary>
        void CreateServiceCallSearchFilter(ISearch _search, Company _company, Int64 _configurationItemId);
        void CreateServiceCallSearchFilter(ISearch _search, Customer _customer, Int64 _configurationItemId);
    }
}
