using CalsaVel.Domain;
using CalsaVel.Support;
using System.Data;
using System;
using System.Collections.Generic;

namespace CalsaVel.Service
{
    /// <summary>
    /// Public interface description for the UserUnavailabilityManager.
    /// Handles user unavailabilities.
    /// </summary>
    public interface IUserUnavailabilityManager
    {
        /// <summary>
        /// This method returns all entries of the user_unavailability table for the specified user.
        /// </summary>
        /// <param name="user">The user</param>
        /// <returns>A collection of UserUnavailability elements</returns>
        UserUnavailabilityCollection GetUnavailability( User user );

        /// <summary>
        /// Same as the User overload, addressed by user id.
        /// </summary>
        UserUnavailabilityCollection GetUnavailability( long userId );

        /// <summary>
        /// Returns the user's unavailabilities as a table for display.
        /// </summary>
        DataTable GetUnavailabilityDataTable( User user );

        /// <summary>
        /// Same table, addressed by user id.
        /// </summary>
        DataTable GetUnavailabilityDataTable( long userId );

        /// <summary>
        /// This method saves the userUnavailability.
        /// </summary>
        void SaveUnavailability(UserUnavailability userUnavailability);

        /// <summary>
        /// Deletes a UserUnvailability.
        /// </summary>
        /// <param name="userUnavailability">Object which should be deleted.</param>
        void DeleteUnavailability( UserUnavailability userUnavailability );

        /// <summary>
        /// This method is to get the list of UserUnavailability for the given user and given date.
        /// </summary>
        /// <param name="_userId">Id of the user.</param>
        /// <param name="_date">Date for which the UserUnavailability needed.</param>
        /// <returns> Returns the collection of <see cref="UserUnavailability"/> overlapping the given date.</returns>
        UserUnavailabilityCollection GetUnavailability( Int64 _userId, DateTime _date);

        /// <summary>
        /// This method is to get the list of UserUnavailability for the given user and given dates.
        /// </summary>
        /// <param name="_userIds">Id of the user.</param>
        /// <param name="_startDate">Start Date for which the UserUnavailability needed.</param>
        /// <param name="_endDate">End Date for which the UserUnavailability needed.</param>
        /// <returns> Returns the collection of <see cref="UserUnavailability"/> overlapping the given date.</returns>
        UserUnavailabilityCollection GetUnavailabilities( List<long> _userIds, DateTime _startDate, DateTime _endDate );

    }
}
