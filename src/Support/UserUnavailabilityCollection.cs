using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Service;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Support
{
    /// <summary>
    /// Bucket collection whick contains UserUnavailability entirties.
    /// This collection also supports absence days intersection checking.
    /// </summary>
    /// <seealso cref="CalsaVel.Domain.UserUnavailability"/>
    [Serializable]
    public class UserUnavailabilityCollection : List<UserUnavailability>
    {
        // Last updated or inserted user unavailability
        private UserUnavailability lastAddedOrUpdatedUserUnavailability;

        /// <summary>
        /// Last inserted or updated user absence day
        /// </summary>
        public UserUnavailability LastAddedOrUpdatedUserUnavailability
        {
            // Read-only from outside; it changes only through the constructor, Insert and
            // UpdateItem.
            get { return lastAddedOrUpdatedUserUnavailability; }
        }

        /// <summary>
        /// Internal-use cunstructor
        /// </summary>
        /// <param name="_persistentCollection">
        /// This is a collection with persistent user absence days.
        /// </param>
        internal UserUnavailabilityCollection(IList _persistentCollection)
        {
            // Items are copied in their given order, so the last one in the list becomes the last
            // added item. On an empty list it stays null.
            foreach (UserUnavailability currItem in _persistentCollection)
            {
                this.Add(currItem);
                lastAddedOrUpdatedUserUnavailability = currItem;
            }
        }
        /// <summary>
        /// Insert new UserUnavailability item into the collection.
        /// The insert method supports relative date sorting and prevents collection from adding 
        /// items with same list date. Instead it updates existing item if such date already exists in the collection.
        /// </summary>
        /// <param name="_user">Related user.</param>
        /// <param name="_dateFrom">Absence date from.</param>
        /// <param name="_dateTo">Absence date to.</param>
        /// <param name="_type">Absence type.</param>
        public void Insert(User _user, DateTime _dateFrom, DateTime _dateTo, UserUnavailabilityType _type)
        {
            // Only the date part counts. The range is inclusive and order-independent: Insert(5th,
            // 3rd) covers the 3rd, 4th and 5th.
            DateTime fromDateTime = _dateFrom.Date;
            DateTime toDateTime = _dateTo.Date;
            if (fromDateTime > toDateTime)//we check dates
            {
                fromDateTime = _dateTo.Date;
                toDateTime = _dateFrom.Date;
            }

            for (DateTime currDate = fromDateTime; currDate <= toDateTime; currDate = currDate.AddDays(1))
            {
                // At most one entry per calendar day. An existing day is updated in place instead
                // of being duplicated.
                var itemWithTheSameDate = GetByDate(currDate);// try to find item with the same Date value
                if (itemWithTheSameDate == null)
                {
                    // prepare user absence entity
                    itemWithTheSameDate = new UserUnavailability();
                    itemWithTheSameDate.RestoreFromValues(_user, currDate, _type);
                    // New entries go to the front, so the list ends up in reverse insertion order,
                    // not sorted by date.
                    this.Insert(0, itemWithTheSameDate);
                }
                else
                {
                    // The date here matches the item's own date, so CanUpdate always allows it and
                    // only the type changes.
                    this.UpdateItem(itemWithTheSameDate, currDate, _type);
                }

                // After a range insert this points to the entry for the last day, toDate.
                lastAddedOrUpdatedUserUnavailability = itemWithTheSameDate;
            }
        }

        /// <summary>
        /// Update existing UserUnavailability item in the collection.
        /// </summary>
        /// <param name="_unavailabilityToUpdate">Instance of UserUnavailability which should be updated.</param>
        /// <param name="_newDate">New date.</param>
        /// <param name="_newType">New absence type.</param>
        public bool UpdateItem(UserUnavailability _unavailabilityToUpdate, DateTime _newDate, UserUnavailabilityType _newType)
        {
            // Returns false and changes nothing if another entry already holds the new day. Moving
            // an item onto its own day is allowed.
            DateTime newDate = _newDate.Date;
            bool canUpdate = CanUpdate(_unavailabilityToUpdate, newDate);// check if absence date can be updated
            if (canUpdate)
            {
                _unavailabilityToUpdate.UnavailabilityDate = newDate;
                _unavailabilityToUpdate.UnavailabilityType = _newType;
                lastAddedOrUpdatedUserUnavailability = _unavailabilityToUpdate;
            }
            return canUpdate;
        }
        /// <summary>
        /// Find user unavailability item in the collection by date. If one does not exist then NULL is returned.
        /// </summary>
        /// <param name="_date">Absence date to search for.</param>
        /// <returns>Returns null if nothing found.</returns>
        public UserUnavailability GetByDate(DateTime _date)
        {
            // A linear scan that compares only the date part and returns the first match.
            foreach (UserUnavailability currUserAbsence in this)
            {
                if (currUserAbsence.UnavailabilityDate.Date.Equals(_date.Date))
                    return currUserAbsence;
            }
            return null;
        }

        /// <summary>
        /// Check if user unavailability day can be updata.
        /// We want to avoid two or more dates which are the same.
        /// Should be used internally.
        /// </summary>
        /// <param name="_unavailabilityTupdate">User unavailability bo we want to update.</param>
        /// <param name="_newDate">New unavailability date.</param>
        /// <returns>Retunr TRUE is user unavailable day can be updated...</returns>
        private bool CanUpdate(UserUnavailability _unavailabilityTupdate, DateTime _newDate)
        {
            // Reference equality: the update is allowed only if the entry already on that day is
            // the same instance.
            UserUnavailability itemWithTheSameDate = GetByDate(_newDate);
            if (itemWithTheSameDate == null)
                return true;
            else
                return itemWithTheSameDate == _unavailabilityTupdate;//if item which have the same date is the same as having updated only then we should update ....
        }

        /// <summary>
        /// Make search in collection of UserUnavaiability by date.
        /// </summary>
        /// <param name="_date">Date to search for.</param>
        /// <returns>User unavailability instance which matches conditions.</returns>
        public UserUnavailability GetByUserAndDate(DateTime _date, long _userId)
        {
            foreach (UserUnavailability currUserAbsence in this)
            {
                // Every entry must have a User; a null User throws here.
                if (currUserAbsence.User.Id == _userId &&
                    currUserAbsence.UnavailabilityDate.Date.Equals(_date.Date))
                    return currUserAbsence;
            }
            return null;
        }
    }
}
