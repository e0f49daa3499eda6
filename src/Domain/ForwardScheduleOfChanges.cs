/*
 * Persisted record of a forward schedule of changes entry. It holds a title and description, a
 * start-to-end date range, a status, planning and privacy flags, notification switches, and links
 * to three users, a Change and a Mandator. Every property is a direct field wrapper tagged with
 * its column name, and the five associations are virtual and tagged as foreign keys. No rules are
 * enforced here: dateEnd may precede dateStart, and status accepts any int.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbForwardScheduleOfChanges", "tbForwardScheduleOfChanges_ID")]
    public class ForwardScheduleOfChanges : Persistent
    {
        #region Properties
        [PersistentProperty("boForwardScheduleOfChangesId")]
        public string boForwardScheduleOfChangesId
        {
            set { _boForwardScheduleOfChangesId = value; }
            get { return _boForwardScheduleOfChangesId; }
        }

        [PersistentProperty("description")]
        public string description
        {
            set { _description = value; }
            get { return _description; }
        }

        [PersistentProperty("title")]
        public string title
        {
            set { _title = value; }
            get { return _title; }
        }

        /// <summary>
        /// All three dates start at DateTime.MinValue, so a new record reads that value until a
        /// date is assigned.
        /// </summary>
        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            set { _dateCreated = value; }
            get { return _dateCreated; }
        }

        [PersistentProperty("dateStart")]
        public DateTime dateStart
        {
            set { _dateStart = value; }
            get { return _dateStart; }
        }

        /// <summary>
        /// Not compared with dateStart in this class; an end before the start is stored as given.
        /// </summary>
        [PersistentProperty("dateEnd")]
        public DateTime dateEnd
        {
            set { _dateEnd = value; }
            get { return _dateEnd; }
        }

        /// <summary>
        /// Plain int with default 0. The setter does not check it against any list of statuses.
        /// </summary>
        [PersistentProperty("status")]
        public int status
        {
            set { _status = value; }
            get { return _status; }
        }

        [PersistentProperty("furtherPlanningRequired")]
        public bool furtherPlanningRequired
        {
            set { _furtherPlanningRequired = value; }
            get { return _furtherPlanningRequired; }
        }

        [PersistentProperty("isPrivate")]
        public bool isPrivate
        {
            set { _isPrivate = value; }
            get { return _isPrivate; }
        }

        /// <summary>
        /// emailNotification and smsNotification are independent flags; both may be true, or both
        /// false.
        /// </summary>
        [PersistentProperty("emailNotification")]
        public bool emailNotification
        {
            set { _emailNotification = value; }
            get { return _emailNotification; }
        }

        [PersistentProperty("smsNotification")]
        public bool smsNotification
        {
            set { _smsNotification = value; }
            get { return _smsNotification; }
        }

        /// <summary>
        /// notifyAlways and notifyOnlyOverdue are not kept exclusive here. Setting one leaves the
        /// other as it was, so both can be true at once.
        /// </summary>
        [PersistentProperty("notifyAlways")]
        public bool notifyAlways
        {
            set { _notifyAlways = value; }
            get { return _notifyAlways; }
        }

        [PersistentProperty("notifyOnlyOverdue")]
        public bool notifyOnlyOverdue
        {
            set { _notifyOnlyOverdue = value; }
            get { return _notifyOnlyOverdue; }
        }
        #endregion

        #region Associations
        /// <summary>
        /// There are three separate User links: user, processorUser and createdByUser. Each maps to
        /// its own column, so one person can fill any or all of these roles.
        /// </summary>
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        virtual public User user
        {
            set { _user = value; }
            get { return _user; }
        }

        [PersistentProperty("tbProcessorUser_ID", Type = PersistentProperty.FK)]
        virtual public User processorUser
        {
            set { _processorUser = value; }
            get { return _processorUser; }
        }

        [PersistentProperty("tbCreatedByUser_ID", Type = PersistentProperty.FK)]
        virtual public User createdByUser
        {
            set { _createdByUser = value; }
            get { return _createdByUser; }
        }

        /// <summary>
        /// Link to a Change through tbChange_ID; it is null on a new record.
        /// </summary>
        [PersistentProperty("tbChange_ID", Type = PersistentProperty.FK)]
        virtual public Change change
        {
            set { _change = value; }
            get { return _change; }
        }
        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        virtual public Mandator mandator
        {
            set { _mandator = value; }
            get { return _mandator; }
        }
        #endregion
        #region Member variables
        private string _boForwardScheduleOfChangesId = string.Empty;
        private string _description = string.Empty;
        private string _title = string.Empty;
        private DateTime _dateCreated = DateTime.MinValue;
        private DateTime _dateStart = DateTime.MinValue;
        private DateTime _dateEnd = DateTime.MinValue;
        private int _status = 0;
        private bool _furtherPlanningRequired = false;
        private bool _isPrivate = false;
        private bool _emailNotification = false;
        private bool _smsNotification = false;
        private bool _notifyAlways = false;
        private bool _notifyOnlyOverdue = false;
        private User _user = null;
        private User _createdByUser = null;
        private User _processorUser = null;
        private Change _change = null;
        private Mandator _mandator = null;
        #endregion
    }
}
