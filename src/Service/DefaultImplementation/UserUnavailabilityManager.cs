using System;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using log4net;
using Spring.Dao;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation {
    /// <summary>
    /// Records days a user is unavailable. Creating one rejects that user's planned appointments on
    /// that day.
    /// </summary>
    public class UserUnavailabilityManager : IUserUnavailabilityManager {

        private readonly ILog log = LogManager.GetLogger(typeof(UserUnavailabilityManager));

        private IUserUnavailabilityDAO userUnavailabilityDAO;

        private ITaskDAO taskDAO;



        public IUserUnavailabilityDAO UserUnavailabilityDAO { set { userUnavailabilityDAO = value; } }

        public ITaskDAO TaskDAO { set { taskDAO = value; } }

        /// <summary>
        /// Gets a UserUnavailability collection.
        /// </summary>
        /// <param name="user">User.</param>
        /// <returns>Unavailability collection.</returns>
        public UserUnavailabilityCollection GetUnavailability(User user) {
            return new UserUnavailabilityCollection(userUnavailabilityDAO.GetUnavailability(user.Id));
        }
		
        /// <summary>
        /// Gets a UserUnavailability collection.
        /// </summary>
        /// <param name="userId">User id.</param>
        /// <returns>Unavailability collection.</returns>
        public UserUnavailabilityCollection GetUnavailability(long userId) {
            return new UserUnavailabilityCollection(userUnavailabilityDAO.GetUnavailability(userId));
        }		

        /// <summary>
        /// Gets a UserUnavailability datatable.
        /// </summary>
        /// <param name="user">User</param>
        /// <returns>UserUnavailability datatable.</returns>
        public DataTable GetUnavailabilityDataTable(User user) {
            return userUnavailabilityDAO.GetUnavailabilityDataTable(user.Id);
        }
		
        /// <summary>
        /// Gets a UserUnavailability datatable.
        /// </summary>
        /// <param name="userId">User id</param>
        /// <returns>UserUnavailability datatable.</returns>
        public DataTable GetUnavailabilityDataTable(long userId) {
            return userUnavailabilityDAO.GetUnavailabilityDataTable(userId);
        }		

        /// <summary>
        /// Saves a UserUnavailability object.
        /// </summary>
        /// <param name="userUnavailability">UserUnavailability object.</param>
        [Transaction]
        public void SaveUnavailability(UserUnavailability userUnavailability) {
            // Captured before saving, since only a newly created unavailability rejects
            // appointments. Editing an existing one does not re-run the update.
            bool isNew = !userUnavailability.isPersistent();
            userUnavailabilityDAO.SaveUnavailability(userUnavailability);
            if (isNew) {
                DateTime unavailabilityDate = userUnavailability.UnavailabilityDate;
                // The window runs from UnavailabilityDate to one millisecond before the next day.
                // For a date at 00:00 that is 00:00:00.000 through 23:59:59.999 of the same day.
                // Saving and the status update share one transaction.
                taskDAO.UpdateAppointmentStatusByAssignee(unavailabilityDate, unavailabilityDate.
                                                              AddDays(1.0).AddMilliseconds(
                    -1.0), userUnavailability.User.Id, (int) TaskStatusManager.AppointmentPlannedStatus.Abgelehnt);
            }
        }

        /// <summary>
        /// Deletes a UserUnavailability object.
        /// </summary>
        /// <param name="userUnavailability">UserUnavailability object.</param>
        public void DeleteUnavailability(UserUnavailability userUnavailability) {
            // Removing an unavailability does not restore appointments that were rejected when it
            // was created.
            userUnavailabilityDAO.Delete(userUnavailability);
        }

        /// <summary>
        /// Load a users unavailabilities for a given date.
        /// </summary>
        /// <param name="_userId">user.Id</param>
        /// <param name="_date">The date we want the non assignables for.</param>
        /// <returns>Unavailability for the given user and day.</returns>
        public UserUnavailabilityCollection GetUnavailability(long _userId, DateTime _date) {
            UserUnavailability userUnavailability;
            // A missing row is not an error. It yields an empty collection, and at most one entry
            // is ever returned.
            try {
                userUnavailability = userUnavailabilityDAO.LoadUnavailability(_userId, _date);
            } catch (EmptyResultDataAccessException exception) {
                userUnavailability = null;
                log.Debug("Could not load unavailability for user = " + _userId + " and date " + _date, exception);
            }
            List<UserUnavailability> unavailabilities = new List<UserUnavailability>();
            if (userUnavailability != null) {
                unavailabilities.Add(userUnavailability);
            }
            return new UserUnavailabilityCollection(unavailabilities);
        }

        /// <summary>
        /// Load a users unavailabilities for a given date.
        /// </summary>
        /// <param name="_userIds">The user ids.</param>
        /// <param name="_startDate">Start.</param>
        /// <param name="_endDate">End</param>
        /// <returns>Unavailability for the given user and day.</returns>
        public UserUnavailabilityCollection GetUnavailabilities(List<long> _userIds, DateTime _startDate, DateTime _endDate) {
            return new UserUnavailabilityCollection(userUnavailabilityDAO.LoadUnavailabilities(_userIds, _startDate, _endDate));
        }
    }
}
