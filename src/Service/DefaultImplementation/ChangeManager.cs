using System;
using System.Collections;
using System.Data;
using System.Security.Principal;

using log4net;

using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Default implementation of the <see cref="IChangeManager"/> interface.
    /// </summary>
    public class ChangeManager : IChangeManager
    {
        /// <summary>
        /// One static logger for all instances; used only to record failed notifications.
        /// </summary>
        protected static ILog log = LogManager.GetLogger(typeof(ChangeManager));

        private IChangeDAO changeDAO;
        private ICommunicationManager communicationManager;
        private IUserContextManager userContextManager;

        public IChangeDAO ChangeDAO
        {
            set { changeDAO = value; }
        }

        public ICommunicationManager CommunicationManager
        {
            set { communicationManager = value; }
        }

        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
            get { return userContextManager; }
        }

        public DataTable SearchChanges(ChangeSearchParams _changeSearchParams)
        {
            // Visibility of private changes depends on the "Change.Display.Private" role of the
            // current principal; the user and mandator ids further narrow the result in the DAO.
            bool _canViewPrivateChanges = userContextManager.CurrentPrincipal.IsInRole("Change.Display.Private");
            long _userID = userContextManager.CurrentUser.Id;
            long _mandatorID = userContextManager.CurrentUser.currentRole.mandator.Id;
            DataTable _changes = changeDAO.LoadChanges(_changeSearchParams, _canViewPrivateChanges, _userID, _mandatorID);

            return _changes;
        }

        /// <summary>
        /// Loads a <see cref="Change"/> by its id.
        /// </summary>
        /// <param name="_id">The id.</param>
        /// <returns>
        /// the <see cref="Change"/> or null if no such <see cref="Change"/> exists
        /// </returns>
        public Change GetChangeById(long _id)
        {
            Change _change = changeDAO.LoadById(_id);

            return _change;
        }

        /// <summary>
        /// Loads a <see cref="Change"/> by its task id.
        /// </summary>
        /// <param name="_taskId">The task id.</param>
        /// <returns>
        /// the <see cref="Change"/> or null if no such <see cref="Change"/> exists
        /// </returns>
        public Change GetChangeByTaskId(long _taskId)
        {
            Change _change = changeDAO.LoadByTaskId(_taskId);

            return _change;
        }

        /// <summary>
        /// Saves the change and creates successive actions.
        /// </summary>
        /// <remarks>
        /// A notification to the processor user is sent in case that the processor assigns someone to doing the change.
        /// </remarks>
        /// <param name="_change">The change.</param>
        [Spring.Transaction.Interceptor.Transaction(Spring.Transaction.TransactionPropagation.Required)]
        public void SaveChange(Change _change)
        {
            // Newness is captured before the first save, because saving makes the change
            // persistent.
            bool _IsTaskChangeNew = !_change.isPersistent();
            // A new change gets an empty Change as its "original", so its processorUser is taken
            // as unset and any assigned processor counts as newly set.
            Change _changeOriginal = new Change();
            
            if (_change.isPersistent())
            {
                 // The stored copy is loaded before the save so the previous processor user can be
                 // compared afterwards.
                 _changeOriginal = GetChangeById(_change.Id);  
            }

            changeDAO.Save(_change);

            if (_IsTaskChangeNew)
            {
                // The boChangeId is derived from the generated database id, which only exists
                // after the first save; a second save writes it, e.g. id 42 gives "42".
                _change.boChangeId = _change.Id.ToString();
                changeDAO.Save(_change);
            }

            // A notification is sent only when a processor is set, differs from the previous one,
            // and is not the user making the save.
            if (!Persistent.AreEqual(_change.processorUser, this.userContextManager.CurrentUser) &&
                _change.processorUser != null &&
                !Persistent.AreEqual(_change.processorUser, _changeOriginal.processorUser))
                {
                    try
                    {
                        communicationManager.SendNotificationToProcessorUserAboutChangeProcessorUserSet(_change);
                    }
                    catch (SendNotificationException _ex)
                    {
                        // A failed notification is logged and swallowed so the save inside the
                        // transaction is not rolled back.
                        log.Error("SendNotificationToProcessorUserAboutChangeProcessorUserSet failed during SaveChange", _ex);
                    }
                }
        }

        /// <summary>
        /// Loads all data for change inside date range.
        /// </summary>
        /// <param name="_startDate">The start date.</param>
        /// <param name="_endDate">The end date.</param>
        /// <param name="_sortColumn">Column to be sorted.</param>
        /// <param name="_sortOrder">direction in which to be sorted.</param>
        /// <param name="_prepareForDisplay">if set to <c>true</c> alias column names will be prepared.</param>
        /// <returns>
        /// a <see cref="DataTable"/>
        /// </returns>
        public DataTable SearchChangesData(DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForDisplay)
        {
            // Results are limited to the mandator of the current user's current role.
            long _mandatorID = userContextManager.CurrentUser.currentRole.mandator.Id;
            DataTable _reportAdhocData = changeDAO.LoadChangesData(_startDate, _endDate, _sortColumn, _sortOrder, _prepareForDisplay, _mandatorID);

            return _reportAdhocData;
        }

        /// <summary>
        /// Gets the changes of a release.
        /// </summary>
        /// <param name="_releaseID">The release ID.</param>
        /// <returns></returns>
        public IList GetChangesByRelease(long _releaseID)
        {
            return changeDAO.GetChangesByRelease(_releaseID);
        }
    }
}
