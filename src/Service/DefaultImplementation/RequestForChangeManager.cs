/*
 * Coordinates request-for-change records. Reads, searches and bulk updates go straight to the
 * request DAO, while saving adds creation defaults, a business id, notifications and an 8D measure
 * update to the store. Collaborators arrive through set-only properties and must be in place
 * before the methods that use them run. SaveRequestForChange loads the stored state first and
 * compares it with the incoming object to decide which follow-up steps fire. Template-based saves
 * store the request first, then copy the template's tasks and link each copy through the relation
 * manager. Lookups that may find nothing turn the DAO's empty-result exception into null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using log4net;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation
{
    public class RequestForChangeManager: IRequestForChangeManager
    {
        #region Variables
        /// <summary>
        /// Shared by all instances and used to record notification failures, so that those failures
        /// do not abort a save.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (RequestForChangeManager));
        private IChangeTemplateManager changeTemplateManager;
        private ICommunicationManager communicationManager;
        private IEightDReportMeasureManager eightDReportMeasureManager;
        private IRequestForChangeAndTaskRelationManager requestForChangeAndTaskRelationManager;
        private IRequestForChangeDAO requestForChangeDAO;
        private ITaskManager taskManager;
        /// <summary>
        /// Supplies the current user and principal, which are used to skip self-assignment notices
        /// and to scope searches to the user's role and mandator.
        /// </summary>
        private IUserContextManager userContextManager;
        #endregion Variables

        #region Properties
        public IChangeTemplateManager ChangeTemplateManager
        {
            set { changeTemplateManager = value; }
        }

        public ICommunicationManager CommunicationManager
        {
            set { communicationManager = value; }
        }

        public IEightDReportMeasureManager EightDReportMeasureManager
        {
            set { eightDReportMeasureManager = value; }
        }

        public IRequestForChangeAndTaskRelationManager RequestForChangeAndTaskRelationManager
        {
            set { requestForChangeAndTaskRelationManager = value; }
        }

        public IRequestForChangeDAO RequestForChangeDAO
        {
            set { requestForChangeDAO = value; }
        }

        public ITaskManager TaskManager
        {
            set { taskManager = value; }
        }

        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }

        #endregion Properties

        #region Save/Delete/Load
        public RequestForChange GetRequestForChangeById(long _id)
        {
            return requestForChangeDAO.LoadById(_id);
        }

        public RequestForChange GetRequestForChangeByCaseId(long _id)
        {
            return requestForChangeDAO.LoadByCaseId(_id);
        }
        
        /// <summary>
        /// Search for a RequestForChange instance with the given TaskId.
        /// </summary>
        /// <param name="_taskId"></param>
        /// <returns></returns>
        public RequestForChange GetByTaskId(long _taskId)
        {
            // When no request matches the task, the DAO raises EmptyResultDataAccessException, and
            // that is turned into a null result here instead of reaching the caller.
            try
            {
                return requestForChangeDAO.LoadByTaskId(_taskId);
            }
            catch (EmptyResultDataAccessException)
            {
                return null;
            }
        }

        public void SaveRequestForChange(RequestForChange _requestForChange)
        {
            // Acts as the prior state for a new request, so the comparisons below are made against
            // a fresh object. For a stored request it is replaced by the record as loaded before
            // this save.
            RequestForChange previousReqForChange = new RequestForChange();

            if (_requestForChange.isPersistent())
            {
                // Loaded before the save so that the processor and status checks below compare
                // against what was stored, not against the incoming object.
                previousReqForChange = GetRequestForChangeById(_requestForChange.Id);
            }

            if (!_requestForChange.isPersistent())
            {
                // Only new requests get a creation time, in UTC, and an UNKNOWN status is promoted
                // to PROPOSED. Existing requests keep both values as they are.
                _requestForChange.dateCreated = DateTime.UtcNow;

                if (_requestForChange.status == ChangeStatus.UNKNOWN)
                {
                    _requestForChange.status = ChangeStatus.PROPOSED;
                }
            }

            // The first save gives the request its Id, which the business id step below may need.
            requestForChangeDAO.Save(_requestForChange);
            // A request saved with an empty business id gets its numeric Id as text and is then
            // saved a second time. For example, Id 42 becomes "42".
            if (_requestForChange.boRequestForChangeId.Equals(string.Empty))
            {
                _requestForChange.boRequestForChangeId = _requestForChange.Id.ToString();
                requestForChangeDAO.Save(_requestForChange);
            }
            // No notification is sent when the current user assigned the request to themselves.
            // A request without a processor gets no notification.
            if (_requestForChange.processorUser != null &&
                _requestForChange.processorUser.Id != userContextManager.CurrentUser.Id)
            {
                // Fires when a processor is newly set or replaced by a different user. With no
                // previous processor the first clause is true, so the second clause is never
                // evaluated.
                if (previousReqForChange.processorUser == null && _requestForChange.processorUser != null ||
                    _requestForChange.processorUser.Id != previousReqForChange.processorUser.Id)
                {
                    // A failed notification is logged and swallowed, so the request stays saved.
                    try
                    {
                        communicationManager.SendNotificationToProcessorUserAboutRequestForChangeProcessorUserSet(
                            _requestForChange);
                    }
                    catch (SendNotificationException e)
                    {
                        log.Error("SendNotificationToProcessorUserAboutRequestForChangeProcessorUserSet failed during SaveRequestForChange", e);
                    }
                }
            }

            // The 8D measure status is updated on any status change, and the acceptance notice
            // goes out only when the new status is approved.
            if (_requestForChange.status != previousReqForChange.status)
            {
                // Receives both the new and the previous request so the measure update can see the
                // whole transition.
                eightDReportMeasureManager.UpdateMeasureStatusFromRequestForChange(_requestForChange,
                                                                                   previousReqForChange);

                if (_requestForChange.status == ChangeStatus.APPROVED)
                {
                    // Same pattern as above: logging the failure keeps a failed acceptance notice
                    // from undoing the status change.
                    try
                    {
                        communicationManager.SendNotificationToProcessorUserAboutRequestForChangeAccepted(
                            _requestForChange);
                    }
                    catch (SendNotificationException e)
                    {
                        log.Error("SendNotificationToProcessorUserAboutRequestForChangeAccepted failed during SaveRequestForChange", e);
                    }
                }
            }
        }

        /// <summary>
        /// Soft delete: the record stays stored with status DELETED. A request already marked
        /// DELETED is left alone. Otherwise only a PROPOSED request without a user may be marked,
        /// and any other state throws RequestForChangeUnableToDeleteException. An id with no record
        /// is treated as already deleted and ignored.
        /// </summary>
        public void SetSatusDeletedForRequestForChangeById(long _requestForChangeId)
        {
            try
            {
                RequestForChange requestForChange = GetRequestForChangeById(_requestForChangeId);
                if (requestForChange.status != ChangeStatus.DELETED)
                {
                    if (requestForChange.user == null && requestForChange.status == ChangeStatus.PROPOSED)
                    {
                        requestForChange.status = ChangeStatus.DELETED;
                        requestForChangeDAO.Save(requestForChange);
                    }
                    else
                    {
                        throw new RequestForChangeUnableToDeleteException();
                    }
                }
            }
            catch (EmptyResultDataAccessException)
            {
                //Record already deleted, do nothing
            }
        }

        public void AddTasksToRequestForChangeFromChangeTemplate(RequestForChange _requestForChange, ChangeTemplate _changeTemplate)
        {
            // Does nothing unless both objects are already stored.
            // SaveRequestForChangeWithTasksFromChangeTemplate saves the request first to meet this
            // condition.
            if (_requestForChange.isPersistent() && _changeTemplate.isPersistent())
            {
                IList tasks = taskManager.GetTasksOfChangeTemplate(_changeTemplate);
                for (int i = 0; i < tasks.Count; i++)
                {
                    // Entries that are not Task objects are skipped silently.
                    Task task = tasks[i] as Task;
                    if (task != null)
                    {
                        // The loaded template task has its Id and boTaskId cleared before it is
                        // saved. The saved task is then related to the request, one relation per
                        // task.
                        task.Id = 0;
                        task.boTaskId = string.Empty;
                        taskManager.SaveTask(task);
                        requestForChangeAndTaskRelationManager.AddRequestForChangeAndTaskRelation(_requestForChange, task);
                    }
                }
            }
        }

        public DataTable SearchRequestsForChange(RequestForChangeSearchParams _params)
        {
            // Whether the user holds the private-display role, the user id and the mandator id are
            // handed to the DAO, which applies the visibility filter.
            bool hasRole = userContextManager.CurrentPrincipal.IsInRole("RFC.Display.Private");
            long currentUserId = userContextManager.CurrentUser.Id;
            long mandatorId = userContextManager.CurrentUser.currentRole.mandator.Id;
            
            DataTable requestsTable = requestForChangeDAO.SearchRequestsForChange(_params, hasRole, currentUserId, mandatorId);
            return requestsTable;
        }

        /// <summary>
        /// Pushes the RfCs assigned to the user back to pool
        /// </summary>
        /// <param name="_user"></param>
        public void PushRfCsBackToPoolForUser(User _user)
        {
            // The whole unassignment happens in one DAO call; no notifications or status changes
            // are made here.
            requestForChangeDAO.unassignUserFromRequestsForChange(_user);
        }

        public void SaveRequestForChangeWithTasksFromChangeTemplate(RequestForChange _requestForChange, long _changeTemplateId)
        {
            // Saving first makes the request persistent, which
            // AddTasksToRequestForChangeFromChangeTemplate requires before it copies any tasks.
            SaveRequestForChange(_requestForChange);

            try
            {
                ChangeTemplate changeTemplate = changeTemplateManager.GetChangeTemplateById(_changeTemplateId);
                AddTasksToRequestForChangeFromChangeTemplate(_requestForChange, changeTemplate);
            }
            catch (Exception)
            {
                //If no tasks or change template exists, there's no need to worry.
            }
        }

        public int GetNumberUnclosedRequestsForChangeByProblem(Problem _problem)
        {
            return requestForChangeDAO.LoadNumberUnclosedRequestsForChangeByProblem(_problem);
        }

        public void RemoveRequestForChangeAndCaseRelationByRequestForChangeIdList(long[] _requestForChangeIds)
        {
            requestForChangeDAO.RemoveRequestForChangeAndCaseRelationByRequestForChangeIdList(_requestForChangeIds);
        }

        public IList GetRequestsForChangeMeetingRequirementsForEscalation(long _requestForChangeEscalationThreshold)
        {
            return requestForChangeDAO.LoadRequestsForChangeMeetingRequirementsForEscalation(_requestForChangeEscalationThreshold);
        }

        public void UpdateRequestsForChangeMeetingRequirementsForEscalation(long _requestForChangeEscalationThreshold)
        {
            requestForChangeDAO.UpdateRequestsForChangeMeetingRequirementsForEscalation(_requestForChangeEscalationThreshold);
        }

        public DataTable SearchRequestsForChange(DateTime _startDate, DateTime _endDate, bool _onlyRejected, string _sortColumn, string _sortOrder, bool _prepareForDisplay)
        {
            // Results are limited to the current user's mandator. Unlike the parameter-object
            // overload, this one does not pass the private-display role or the user id.
            long mandatorId = userContextManager.CurrentUser.currentRole.mandator.Id;
            DataTable requestsTable = requestForChangeDAO.LoadRequestForChangesData(_startDate, _endDate, _onlyRejected, _sortColumn, _sortOrder, _prepareForDisplay, mandatorId);
            return requestsTable;
        }

        public IList GetAssignedRfCsOfLoggedOutUsers(List<long> _loggedInUserIds)
        {
            return requestForChangeDAO.LoadAssignedRFCsOfLoggedOutUsers(_loggedInUserIds);
        }

        public IList GetRfCByRelease(long _releaseID)
        {
            return requestForChangeDAO.GetRfCByRelease(_releaseID);
        }

        /// <summary>
        /// Search for a RequestForChange instance with the given change ID.
        /// </summary>
        /// <param name="_changeId"></param>
        /// <returns></returns>
        public IList GetByChangeId(long _changeId)
        {
            // Returns null instead of a list when the DAO reports no match, so a caller can
            // receive null from this method.
            try
            {
                return requestForChangeDAO.LoadByChangeId(_changeId);
            }
            catch (EmptyResultDataAccessException)
            {
                return null;
            }
        }

        #endregion
    }
}
