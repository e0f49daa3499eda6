using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of CustomAttribute, the value of one CustomAttributeTemplate for one
	/// CustomAttributeHeader.
	/// </summary>
	[Serializable]
	[PersistentClass("tbCustomAttribute", "tbCustomAttribute_ID")]
	public class CustomAttribute : Persistent
	{
		#region Persistent Properties

		[PersistentProperty("tbCustomAttributeHeader_ID", Type = PersistentProperty.FK)]
		public virtual CustomAttributeHeader CustomAttributeHeader { get; set; }

		[PersistentProperty("tbCustomAttributeTemplate_ID", Type = PersistentProperty.FK)]
		public virtual CustomAttributeTemplate CustomAttributeTemplate { get; set; }

		[PersistentProperty("value")]
		public string Value { get; set; } = string.Empty;
		#endregion

		#region Properties

		/// <summary>
		/// Taken from the group and template relation or from the template; not stored here.
		/// </summary>
		public int displayOrder { get; set; }

		/// <summary>
		/// Taken from the group and template relation or from the template; not stored here.
		/// </summary>
		public bool isMandatory { get; set; }
		#endregion
	}
}
