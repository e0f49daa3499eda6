using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of EmailTemplate.
	/// </summary>
	[Serializable]
    [PersistentClass ("tbEmailTemplate", "tbEmailTemplate_ID")]
	public class EmailTemplate : Persistent
	{
		#region Fields

		/// <summary>
		/// The EmailTemplate id.
		/// </summary>
	    [PersistentProperty("boEmailTemplateId")]
        public virtual String BoEmailTemplateId { get; set; }

        
        /// <summary>
        /// Indicates if the Emailtemplate is internal or not.
        /// Internal Emailtemplates cannot be edit and deleted.
        /// </summary>
        [PersistentProperty("isInternal")]
        public virtual bool IsInternal { get; set; }

        /// <summary>
        /// The Mandator.
        /// </summary>
	    [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        public virtual Mandator Mandator { get; set; }
		#endregion
	}
}
