/*
 * Works out which workflow actions the current user may take on a request for change, and saves
 * requests or returns them to the pool. getAvailableWorkflowActions derives a manager flag from
 * the RFC.Manage role or, for release-by-owner categories, from being the creator, then switches
 * on the numeric status. SaveRequestForChange chooses a template-based or plain save and notifies
 * RFC managers about new requests unless the category is released by its owner. It also hands
 * category 0 requests in status 7 to the change workflow. Collaborators are setter-injected and
 * must be set before these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using log4net;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation 
{
    public class RequestForChangeWorkflow : IRequestForChangeWorkflow 
    {
        private readonly ILog log = LogManager.GetLogger(typeof(RequestForChangeWorkflow));
        private IRequestForChangeManager requestForChangeManager;
        private IUserContextManager userContextManager;
        private IChangeWorkflow changeWorkflow;
        private IUserManager userManager;
        private ICommunicationManager communicationManager;


        /// <summary>
        /// The only collaborator with a getter; the other properties are write-only injection
        /// points.
        /// </summary>
        public ICommunicationManager CommunicationManager
        {
          get { return communicationManager; }
          set { communicationManager = value; }
        }

        public IUserManager UserManager 
        {
            set { userManager = value; }
        }

        public IChangeWorkflow ChangeWorkflow 
        {
            set { changeWorkflow = value; }
        }

        public IUserContextManager UserContextManager 
        {
            set { userContextManager = value; }
        }

        public IRequestForChangeManager RequestForChangeManager 
        {
            set { requestForChangeManager = value; }
        }

        /// <summary>
        /// CancelAction is always present, and in ReadOnlyAction mode it is the only entry.
        /// _currentAction must be non-null because Equals is called on it, and any unhandled status
        /// throws.
        /// </summary>
        public virtual IList getAvailableWorkflowActions(string _currentAction, RequestForChange _requestForChange) 
        {
            IList availableActions = new ArrayList();

            availableActions.Add("CancelAction");
            
            if (!_currentAction.Equals("ReadOnlyAction")) 
            {            
                IPrincipal user = userContextManager.CurrentPrincipal;

                bool isRfCManager = user.IsInRole("RFC.Manage");
                // Without the manage right, the creator of a persisted request counts as manager
                // when its change category allows release by owner. That branch expects a non-null
                // creator.
                if(!isRfCManager && _requestForChange.isPersistent())
                {
                    var changeCategory = _requestForChange.changeCategory;
                    isRfCManager = changeCategory != null && changeCategory.releaseByOwner && _requestForChange.createdByUser.Id == userContextManager.CurrentUser.Id;
                }

                switch(_requestForChange.status)
                {
                    // Statuses 0 and 1 share this branch. The relation, reject and accept actions
                    // need a persisted request, and AcceptAction also needs a category other than
                    // 0. The save actions are offered whether or not the request is persisted,
                    // except during SelectCategoryAction.
                    case 0:
                    case 1:
                        if (_requestForChange.isPersistent())
                        {
                            bool hasSomeAssociatedIncidentsOrProblems = _requestForChange.Case != null;
                            if (hasSomeAssociatedIncidentsOrProblems)
                            {
                                availableActions.Add("RemoveProblemRelationAction");
                            }

                            if (isRfCManager)
                            {
                                availableActions.Add("RejectAction");    
                            }

                            if (isRfCManager && _requestForChange.changeCategory != null && _requestForChange.changeCategory.category != 0)
                            {
                                availableActions.Add("AcceptAction");
                            }
                        }

                        if (!_currentAction.Equals("SelectCategoryAction")) 
                        {
                            availableActions.Add("BackToPoolAndSaveAction");
                            availableActions.Add("SaveAction");

                            // Category 0 requests also get SaveKat0Action; SaveRequestForChange
                            // passes such a request to the change workflow once its status is 7.
                            if (_requestForChange.changeCategory != null && _requestForChange.changeCategory.category == 0)
                            {
                                availableActions.Add("SaveKat0Action");
                            }
                        }
                        break;
                    case 3:
                        availableActions.Add("BackToPoolAction");
                        // In status 3, only holders of the RFC.PIR role are offered
                        // CompleteAction.
                        if (user.IsInRole("RFC.PIR"))
                        {
                            availableActions.Add("CompleteAction");
                            availableActions.Add("CompleteAction");
                        }
                        break;
                    case 5:
                        availableActions.Add("BackToPoolAction");
                        // Statuses 5 and 6 let the assigned user or an RFC.Manage holder close.
                        // This checks the role directly, so the release-by-owner creator rule does
                        // not apply, and _requestForChange.user must be non-null.
                        if(_requestForChange.user.Id == userContextManager.CurrentUser.Id || user.IsInRole("RFC.Manage"))
                            availableActions.Add("CloseAction");
                        break;
                    case 6:
                        availableActions.Add("BackToPoolAction");
                        if (_requestForChange.user.Id == userContextManager.CurrentUser.Id || user.IsInRole("RFC.Manage"))
                            availableActions.Add("CloseAction");
                        break;
                    case 7:
                        availableActions.Add("BackToPoolAction");

                        break;
                    case 2:
                        availableActions.Add("BackToPoolAction");

                        // Creating a change or adding to one is offered only to managers, and only
                        // while no change is linked yet.
                        if (isRfCManager && _requestForChange.Change == null)
                        {
                            availableActions.Add("CreateChangeAction");
                            availableActions.Add("AddToChangeAction");
                        }

                        break;
                    case 8:
                        availableActions.Add("BackToPoolAction");
                        break;
                    default:
                        throw new Exception("An unknown status was supplied for request for change with id: " + _requestForChange.Id + " and status: " + _requestForChange.status);

                }
            }       
            
            return availableActions;
        }

        [TransactionAttribute]
        public void SaveRequestForChange(RequestForChange _requestForChange, long _selectedChangeTemplateId, string _reason) 
        {
            // isNew is read before the save, so the notification check below uses the state the
            // request had on entry.
            bool isNew = !_requestForChange.isPersistent();

            // A template is applied only to a new request with a non-zero template id; for an
            // existing request _selectedChangeTemplateId is ignored.
            if (_selectedChangeTemplateId != 0 && isNew != false)
            {
                requestForChangeManager.SaveRequestForChangeWithTasksFromChangeTemplate(_requestForChange, _selectedChangeTemplateId);
            }
            else
            {
                requestForChangeManager.SaveRequestForChange(_requestForChange);
            }

            // Managers of the request's mandator are notified only for new requests whose category
            // is missing or not released by its owner. A failed notification is logged and the
            // save stands.
            if (isNew && (_requestForChange.changeCategory == null || !_requestForChange.changeCategory.releaseByOwner))
            {
                IList rfcManagersList = userManager.GetUsersByRight("RFC.Manage", _requestForChange.mandator);
                try
                {
                    communicationManager.SendNotificationToRequestForChangeManagersAboutRequestForChangeCreation(_requestForChange, rfcManagersList);
                }
                catch (SendNotificationException ex)
                {
                    log.Error("SendNotificationToRequestForChangeManagersAboutRequestForChangeCreation failed during SaveRequestForChange", ex);
                }
            }

            // A category 0 request in status 7 is passed straight on: the current user is recorded
            // as supervisor, and the processor user goes in as the second argument.
            if (_requestForChange.changeCategory != null && _requestForChange.changeCategory.category == 0 &&
                _requestForChange.status == 7)
            {
               _requestForChange.supervisorUser = userContextManager.CurrentUser;
               changeWorkflow.CreateChangeFromRequestForChangeAndUpdateRequestForChange(_requestForChange, _requestForChange.processorUser);
            }
        }

        /// <summary>
        /// Unassigns the request and saves it. Any failure is logged with the request Id and
        /// rethrown with its original stack, so callers still see it.
        /// </summary>
        public void PushRfCBackToPool(RequestForChange _requestForChange) 
        {
            
            try 
            {
                _requestForChange.user = null;
                requestForChangeManager.SaveRequestForChange(_requestForChange);
            } 
            catch (Exception ex) 
            {
                log.Error("Unable to push request for change: " + _requestForChange.Id + " back to pool. Cause: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Read-only in ReadOnlyAction mode or for any status other than 0 and 1, the same two
        /// statuses for which getAvailableWorkflowActions offers save actions.
        /// </summary>
        public bool isRequestForChangeReadOnly(string _currentAction, RequestForChange _currentRequestForChange)
            {
                bool ret = false;

                if (_currentAction.Equals("ReadOnlyAction") || 
                    (_currentRequestForChange.status != 0 && _currentRequestForChange.status != 1)) 
                {                       
                    ret = true;
                }
                return ret;
            }

    }
}
