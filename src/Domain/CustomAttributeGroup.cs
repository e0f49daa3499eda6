using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of CustomAttributeGroup; it bundles CustomAttributeTemplates for one owner
	/// class and mandator.
	/// </summary>
	[Serializable]
	[PersistentClass("tbCustomAttributeGroup", "tbCustomAttributeGroup_ID")]
	public class CustomAttributeGroup : Persistent
	{
		#region Persistent Properties

		[PersistentProperty("boCustomAttributeGroupId")]
		public string boCustomAttributeGroupId { get; set; } = string.Empty;

		/// <summary>
		/// One of the OwnerClass values.
		/// </summary>
		[PersistentProperty("ownerClass")]
		public string ownerClass { get; set; } = string.Empty;

		/// <summary>
		/// Marks the default group of its owner class and mandator.
		/// </summary>
		[PersistentProperty("isDefault")]
		public bool isDefault { get; set; }

		/// <summary>
		/// Null for the owner classes Customer, Company and CompanyRelation.
		/// </summary>
		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator mandator { get; set; }
		#endregion
	}
}
