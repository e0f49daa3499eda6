using System;
using System.Collections;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of CustomAttributeHeader; it holds the custom attributes of one business
	/// object.
	/// </summary>
	[Serializable]
	[PersistentClass("tbCustomAttributeHeader", "tbCustomAttributeHeader_ID")]
	public class CustomAttributeHeader : Persistent
	{
		#region Persistent Properties

		/// <summary>
		/// The group of the header; null when no default group exists.
		/// </summary>
		[PersistentProperty("tbCustomAttributeGroup_ID", Type = PersistentProperty.FK)]
		public virtual CustomAttributeGroup CustomAttributeGroup { get; set; }
		#endregion

		#region Properties

		/// <summary>
		/// The CustomAttributes of the header; may be null.
		/// </summary>
		public IList CustomAttributes { get; set; }
		#endregion
	}
}
