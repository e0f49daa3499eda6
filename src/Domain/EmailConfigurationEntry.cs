using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of EmailConfigurationEntry.
	/// </summary>
	[Serializable]
    [PersistentClass ("tbEmailConfigurationEntry", "tbEmailConfigurationEntry_ID")]
	public class EmailConfigurationEntry : Persistent
	{
		#region Fields

		/// <summary>
	    /// The related EmailTemplate.
		/// </summary>
        [PersistentProperty("tbEmailTemplate_ID", Type = PersistentProperty.FK)]
        public virtual EmailTemplate EmailTemplate { get; set; }
        
        /// <summary>
        /// The related User (can be null).
        /// </summary>
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        public virtual User User { get; set; }
        
        /// <summary>
        /// The related SupportCategory (can be null).
        /// </summary>
        [PersistentProperty("tbSupportCategory_ID", Type = PersistentProperty.FK)]
        public virtual SupportCategory SupportCategory { get; set; }
        
        /// <summary>
        /// The configuration value.
        /// </summary>
        [PersistentProperty("configurationValue")]
        public virtual bool ConfigurationValue { get; set; }
		#endregion
	}
}
