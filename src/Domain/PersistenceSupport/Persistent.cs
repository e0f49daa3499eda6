using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;

using log4net;
using log4net.Config;
using Spring.Context.Support;
using System.Xml.Serialization;

namespace CalsaVel.Domain.PersistenceSupport
{
    /// <summary>
    /// Base clase for persistent entities
    /// </summary>
    [Serializable]
    public class Persistent
    {
        /// <summary>
        /// Id value that marks an instance as not yet stored; isPersistent, TransientClone and
        /// LoadLazy all test against it.
        /// </summary>
        public const long TRANSIENT_ID = 0;

        private long id;

        [NonSerialized]
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof (Persistent));

        /// <summary>
        /// PersistentTemplate used to read from persistent Datastore (e.g Database)
        /// </summary>
        [NonSerialized]
        private IPersistenceTemplate mPersistenceTemplate;

        /// <summary>
        /// PersistenceTemplate that will be used this instance
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        public IPersistenceTemplate PersistenceTemplate
        {
            // The getter is private so only this class can reach the template; callers can set it
            // but never read it back.
            private get { return mPersistenceTemplate; }
            set { mPersistenceTemplate = value; }
        }

        /// <summary>
        /// Reader/Setter for property id. The id is the database primary key.
        /// </summary>
        public long Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Method that determines if this instance is persistent.
        /// </summary>
        /// <returns>True if thi instance has an (valid) id, false otherwise.</returns>
        public bool isPersistent()
        {
            // Any id other than 0 counts as persistent, including negative ids.
            return !(id == TRANSIENT_ID);
        }

        /// <summary>
        /// Uses value equality.
        /// </summary>
        public override bool Equals(object _objectToCompare)
        {
            Persistent objectToCompare = _objectToCompare as Persistent;

            // the object to compare is either NULL, or of a different class:
            if (objectToCompare == null)
            {
                return false;
            }

            // Standard inheritance check (one direction).  Check to see if:
            // 1. this object's class is a proper subclass of the object to compare class, OR
            // 2. the object to compare class is a proper subclass of this object's class.
            //
            // In order to avoid lazy loading here, try to determine the actual class
            // name w/o touching the proxy object by cutting off "Generated"
            Type thisClazz = GetType().Name.EndsWith("Generated") ? GetType().BaseType : GetType();
            // A type whose name ends in "Generated" is treated as a proxy, and its base type is
            // compared instead, so a proxy and a plain instance of the same entity can compare
            // equal without the proxy being loaded.
            Type compareClazz = objectToCompare.GetType().Name.EndsWith("Generated")
                                    ? objectToCompare.GetType().BaseType
                                    : objectToCompare.GetType();
            // Types count as compatible when either one derives from the other, so a base instance
            // and a subclass instance with the same id are equal.
            bool proper = thisClazz.IsAssignableFrom(compareClazz) || compareClazz.IsAssignableFrom(thisClazz);

            // same type, so check id values
            bool sameIdValue = (Id == objectToCompare.Id) && (isPersistent() || ReferenceEquals(this, objectToCompare));
            // A transient instance is equal only to itself.
            return proper && sameIdValue;
        }

        /// <summary>
        /// Null-tolerant equality: two nulls are equal, and a single null never equals a non-null
        /// instance.
        /// </summary>
        public static bool AreEqual(Persistent _oldPersistentObject, Persistent _newPersistentObject)
        {
            if (_oldPersistentObject != null)
            {
                return _oldPersistentObject.Equals(_newPersistentObject);
            }
            if (_newPersistentObject != null)
            {
                return _newPersistentObject.Equals(_oldPersistentObject);
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Persistent instances hash by id; transient instances use the reference hash,
            // matching Equals.
            return isPersistent() ? id.GetHashCode() : base.GetHashCode();
        }

        /// <summary>
        /// Create a clone of this but make your you set id = 0
        /// to get it saved into a NEW row in database
        /// </summary>
        /// <returns>A new instance of the same type and state of this instance but without any id</returns>
        public virtual Persistent TransientClone()
        {
            // MemberwiseClone is shallow, so references such as lists and related entities are
            // shared with the original.
            Persistent clone = (Persistent) MemberwiseClone();
            //Assign 0 for transient object id
            clone.id = TRANSIENT_ID;
            return clone;
        }

        /// <summary>
        /// loads the property for lazy loaded objects
        /// </summary>
        /// <param name="_type">Type of the object to load.</param>
        /// <param name="_id">Id of the object to load.</param>
        /// <returns>The loaded object, or null if the id is transient or loading failed.</returns>
        public Persistent LoadLazy(Type _type, long _id)
        {
            Persistent persistent;
            // if the id is not transient, load the object
            if (_id != Persistent.TRANSIENT_ID)
            {
                try
                {
                    // Throws when no template has been set; that exception is caught below,
                    // logged, and turned into a null result.
                    persistent = PersistenceTemplate.LoadObjectById(_type, _id);
                }
                catch (Exception e)
                {
                    log.Error("Error while lazy loading persistent object of Type '" + _type.FullName + "' and Id '" + _id + "'", e);
                    // A failed load returns null exactly like a transient id does, so callers
                    // cannot tell the two cases apart.
                    return null;
                }
            }
            else
            {
                return null;
            }

            return persistent;
        }

        [OnSerializing]
        internal void OnSerializingMethod(StreamingContext _context)
        {
            if (PersistenceTemplate == null)
            {
                // The template is not serialized, so when none was set one is fetched from the
                // Spring context under the name "persistenceTemplate".
                PersistenceTemplate = (IPersistenceTemplate) ContextRegistry.GetContext().GetObject("persistenceTemplate");
            }

            // Runs before serialization so the template can initialize this instance before its
            // fields are written.
            PersistenceTemplate.Initialize(this);
        }
    }
}
