/*
 * Persists one link between a ServiceCall and a ConfigurationItem as a row whose two foreign key
 * columns point at them, with each property simply reading or writing its backing field.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object for ServiceCallConfigurationItem.
	/// </summary>
	[Serializable]
	[PersistentClass("tbServiceCallConfigurationItem", "tbServiceCallConfigurationItem_ID")]
	public class ServiceCallConfigurationItem : Persistent
	{
		#region Fields

        /// <summary>
        /// The related ServiceCall
        /// </summary>
        private ServiceCall serviceCall;

        /// <summary>
        /// The related ConfigurationItem
        /// </summary>
        private ConfigurationItem configurationItem;
		#endregion

		#region Persistent Properties

        /// <summary>
        /// the ServiceCall
        /// </summary>
        [PersistentProperty("tbServiceCall_ID", Type = PersistentProperty.FK)]
        public virtual ServiceCall ServiceCall
        {
            get
            {
                return this.serviceCall;
            }
            // The setter stores the reference as given, with no null check and no update of the
            // ServiceCall side.
            set
            {
                this.serviceCall = value;
            }
        }

        /// <summary>
        /// The related ConfigurationItem
        /// </summary>
        [PersistentProperty("tbConfigurationItem_ID", Type = PersistentProperty.FK)]
        public virtual ConfigurationItem ConfigurationItem
        {
            get
            {
                return this.configurationItem;
            }
            // This setter is likewise unchecked: null is kept, and pairing the same call and item
            // twice is not prevented here.
            set
            {
                this.configurationItem = value;
            }
        }
		#endregion
	}
}
