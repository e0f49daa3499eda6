/*
 * Maps a role row of tbRole, linked through an FK to one Mandator, with a business id, last change
 * date, customer-role flag and start page. description, descriptions, users and rights carry no
 * PersistentProperty attribute, so the attribute scan leaves them out. The three lists start null
 * and stay so until assigned.
 */
using System;
using System.Collections;

using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    /// <summary>
    /// Description of Role.
    /// </summary>
    [ Serializable ]
    [ PersistentClass( "tbRole", "tbRole_ID" ) ]
    public class Role : Persistent
    {
        /// <summary>
        /// A const, so its value is compiled into each caller that uses it; changing it needs those
        /// callers rebuilt.
        /// </summary>
        public const string DefaultRoleBOId = "Customer";
        private string _boRoleId = string.Empty;
        /// <summary>
        /// Starts at DateTime.MinValue rather than a real time until a value is set.
        /// </summary>
        private DateTime _lastChangeDate = DateTime.MinValue;
        private string _description = string.Empty;
        private bool _isCustomerRole;
        private string _startpage = string.Empty;
        private Mandator _mandator;
        private ArrayList _users;
        private ArrayList _rights;
        private ArrayList _descriptions;

        #region Constructor

        public Role()
        {
        }

        #endregion

        #region Properties

        [ PersistentProperty( "boRoleId" ) ]
        public string boRoleId
        {
            get { return _boRoleId; }
            set { _boRoleId = value; }
        }

        /// <summary>
        /// Unlike the other scalar properties, this one has no PersistentProperty attribute, so the
        /// scan does not report it as persisted.
        /// </summary>
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }

        [ PersistentProperty( "lastChangeDate" ) ]
        public DateTime lastChangeDate
        {
            get { return _lastChangeDate; }
            set { _lastChangeDate = value; }
        }

        [ PersistentProperty( "isCustomerRole" ) ]
        public bool isCustomerRole
        {
            get { return _isCustomerRole; }
            set { _isCustomerRole = value; }
        }

        [ PersistentProperty( "startpage" ) ]
        public string startpage
        {
            get { return _startpage; }
            set { _startpage = value; }
        }

        /// <summary>
        /// Type = FK stores this link through the tbMandator_ID column instead of as a plain field.
        /// </summary>
        [ PersistentProperty( "tbMandator_ID", Type = PersistentProperty.FK ) ]
        public virtual Mandator mandator
        {
            get { return _mandator; }
            set
            {
                _mandator = value;
            }
        }

        public ArrayList descriptions
        {
            get { return _descriptions; }
            set { _descriptions = value; }
        }

        public ArrayList users
        {
            get { return _users; }
            set { _users = value; }
        }

        public ArrayList rights
        {
            get { return _rights; }
            set { _rights = value; }
        }

        #endregion Properties
    }
}
