using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// List of methods to manage the ServiceCallWorkflows.
    /// </summary>
    public interface IServiceCallWorkflowManager
    {
        // ASSIGN SERVICECALL
        bool AssignServiceCall(ServiceCall _serviceCall);

        // UNASSIGN SERVICECALL
        void UnassignServiceCall (ServiceCall _serviceCall);

		// UPDATE SERVICE CALL ADDRESSES
		string UpdateServiceCallAddresses(Case _incident);

        // CHECK ACCESS RIGHTS
        bool CheckAccessRights(ServiceCall _serviceCall);

		// CheckIfServiceCallAddressesMustBeUpdated
		bool CheckIfServiceCallAddressesMustBeUpdated(Case _incident);

        //HasReadOnlyStatus
        /// <summary>
        /// checks if the service call has readonly, closed or rejected status
        /// </summary>
        bool HasReadOnlyStatus(ServiceCall _serviceCall); 

        //IsPossibilityCompleteReject
        /// <summary>
        /// checks if the service call can be completed or rejected
        /// </summary>
        /// <param name="_serviceCall">service call to check</param>
        bool IsPossibilityCompleteReject(ServiceCall _serviceCall);

        /// <summary>
        /// Builds a service call for the given parent task and related case; callers pass both so
        /// the call is linked to its origin.
        /// </summary>
        ServiceCall CreateServiceCall(Task _parentTask, Case _relatedCase);

        ServiceCallItem CreateServiceCallItem(ServiceCallItem _serviceCallItem);

        /// <summary>
        /// The item type string selects which items are generated for the service call.
        /// </summary>
        void CreateServiceCallItems(ServiceCall _serviceCall, string _serviceCallItemType);

        /// <summary>
        /// The status is passed as an int; the comment is stored with the change.
        /// </summary>
        void ChangeStatus(ServiceCall _serviceCall, int _status, string _comment);

        /// <summary>
        /// Completing and rejecting take the custom attribute list so their values are stored in
        /// the same step as the status change.
        /// </summary>
        void CompleteServiceCall(ServiceCall _serviceCall, IList _customAttributes);

        void RejectServiceCall(ServiceCall _serviceCall, IList _customAttributes);

        void CloseServiceCall(ServiceCall _serviceCall);

        void SetReadyForBillingServiceCall(ServiceCall _serviceCall);

        void SaveServiceCall(ServiceCall _serviceCall);

        void SaveServiceCallAndCustomAttributes(ServiceCall _serviceCall, IList _customAttributes);

		/// <summary>
		/// Works on IDs only, so neither object needs to be loaded by the caller.
		/// </summary>
		void SaveServiceCallAndUserConfigurationItemRelation(long _serviceCallId, long _configurationItemId);

        void EnsureAttachmentHeaderExists(ServiceCall _serviceCall);

		/// <summary>
		/// These two properties name the custom attribute groups for material and service items.
		/// </summary>
		string MaterialCustomAttributeGroupBoId { get; }

		string ServiceCustomAttributeGroupBoId { get; }

		/// <summary>
		/// Restores a service call from a closed or rejected state.
		/// </summary>
		void RestoreServiceCall(ServiceCall _serviceCall);
    }
}
