/*
 * Maps one row of tbTaskHistoryEntry. Each entry records a task change under a history key, with
 * two change texts, its creation time, and the user and substitute user as foreign keys.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of TaskHistoryEntry.
	/// </summary>
	[Serializable]
	[PersistentClass("tbTaskHistoryEntry", "tbTaskHistoryEntry_ID")]
	public class TaskHistoryEntry : Persistent
	{
		#region Persistent Properties

		/// <summary>
		/// The history key, e.g. "Task.Created".
		/// </summary>
		[PersistentProperty("field")]
		public string Field { get; set; } = string.Empty;

		[PersistentProperty("changeText")]
		public string ChangeText { get; set; } = string.Empty;

		/// <summary>
		/// This is stored in its own column beside ChangeText.
		/// </summary>
		[PersistentProperty("changeTextFallback")]
		public string ChangeTextFallback { get; set; } = string.Empty;

		/// <summary>
		/// It is DateTime.MinValue until a value is set.
		/// </summary>
		[PersistentProperty("dateCreated")]
		public DateTime DateCreated { get; set; } = DateTime.MinValue;

		[PersistentProperty("tbTask_ID", Type = PersistentProperty.FK)]
		public virtual Task Task { get; set; }

		[PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User User { get; set; }

		/// <summary>
		/// This references tbUser, just as User does, but through its own column.
		/// </summary>
		[PersistentProperty("tbSubstituteUser_ID", Type = PersistentProperty.FK)]
		public virtual User SubstituteUser { get; set; }
		#endregion
	}
}
