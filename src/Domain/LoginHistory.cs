/*
 * Maps one row of tbLoginHistory, keyed by tbLoginHistory_ID, to a serializable object whose three
 * properties bind to the loginName, action and dateCreated columns through PersistentProperty
 * attributes.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;
using Spring.Data.Core;
using Spring.Data.Generic;


namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbLoginHistory", "tbLoginHistory_ID")]
    public class LoginHistory : Persistent
    {
        /// <summary>
        /// Both strings start empty, not null.
        /// </summary>
        private string _loginName = String.Empty;
        private string _action = String.Empty;
        /// <summary>
        /// Starts at DateTime.MinValue, so an unset creation time stays at that value instead of
        /// the current time.
        /// </summary>
        private DateTime _dateCreated = DateTime.MinValue;


        [PersistentProperty("loginName")]
        public string loginName
        {
            get { return _loginName; }
            set { _loginName = value; }
        }

        [PersistentProperty("action")]
        public string action
        {
            get { return _action; }
            set { _action = value; }
        }
        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }
    }
}
