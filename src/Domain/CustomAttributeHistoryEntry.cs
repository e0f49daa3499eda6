/*
 * Persisted record of one change to a custom attribute, mapped to tbCustomAttributeHistoryEntry:
 * change texts, the field and owner class, the id of the related object, the creation date, and
 * links to the user and a substitute user.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass("tbCustomAttributeHistoryEntry", "tbCustomAttributeHistoryEntry_ID")]
	public class CustomAttributeHistoryEntry : Persistent
	{
		/// <summary>
		/// Public text key defined here; none of this class's members read it.
		/// </summary>
		public const string CUSTOM_ATTRIBUTE_HISTORY_VALUE_CHANGED = "CustomAttributeHistory.Value.Changed";

		private string changeText = string.Empty;
		private string changeTextFallback = string.Empty;
		private string changeTextValue = string.Empty;

		/// <summary>
		/// A plain long column, not a foreign-key property, so it names an id without a typed link;
		/// OwnerClass is a separate string beside it.
		/// </summary>
		private long tbRelatedObjectId;

		private string ownerClass = string.Empty;
		private DateTime dateCreated = DateTime.MinValue;
		private string field = string.Empty;

		private User user;
		/// <summary>
		/// Second link to the User type, stored in its own column tbSubstituteUser_ID; both user
		/// links start null.
		/// </summary>
		private User substituteUser;

		public CustomAttributeHistoryEntry() { }

		[PersistentProperty("changeText")]
		public string ChangeText
		{
			get { return changeText; }
			set { changeText = value; }
		}
		[PersistentProperty("changeTextFallback")]
		public string ChangeTextFallback
		{
			get { return changeTextFallback; }
			set { changeTextFallback = value; }
		}
		[PersistentProperty("changeTextValue")]
		public string ChangeTextValue
		{
			get { return changeTextValue; }
			set { changeTextValue = value; }
		}

		[PersistentProperty("tbRelatedObjectID")]
		public long RelatedObjectId
		{
			get { return tbRelatedObjectId; }
			set { tbRelatedObjectId = value; }
		}

		[PersistentProperty("ownerClass")]
		public string OwnerClass
		{
			get { return ownerClass; }
			set { ownerClass = value; }
		}
		[PersistentProperty("dateCreated")]
		public DateTime DateCreated
		{
			get { return dateCreated; }
			set { dateCreated = value; }
		}
		[PersistentProperty("field")]
		public string Field
		{
			get { return field; }
			set { field = value; }
		}

		[PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User User
		{
			get { return user; }
			set { user = value; }
		}
		[PersistentProperty("tbSubstituteUser_ID", Type = PersistentProperty.FK)]
		public virtual User SubstituteUser
		{
			get { return substituteUser; }
			set { substituteUser = value; }
		}
	}
}
