using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain class UserUnavailability
	/// </summary>
	[Serializable()]
	[PersistentClass("tbUserUnavailability", "tbUserUnavailability_ID")]
	public class UserUnavailability : CalsaVel.Domain.PersistenceSupport.Persistent
	{
		#region attributes

		/// <summary>
		/// No default is set, so a new record carries the enum's zero value until a type is
		/// assigned.
		/// </summary>
		private UserUnavailabilityType _unavailabilityType;

		[PersistentProperty("unavailabilityType")]
		public UserUnavailabilityType UnavailabilityType
		{
			get
			{
				return _unavailabilityType;
			}
			set
			{
				_unavailabilityType = value;
			}
		}

		/// <summary>
		/// MinValue marks an absence with no date yet.
		/// </summary>
		private DateTime _unavailabilityDate = DateTime.MinValue;
		[PersistentProperty("unavailabilityDate")]
		public DateTime UnavailabilityDate
		{
			get { return _unavailabilityDate; }
			set { _unavailabilityDate = value; }
		}

		private User _user;

		[PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
		public virtual User User
		{
			get
			{
				return _user;
			}
			set
			{
				_user = value;
			}
		}

		#endregion attributes

		#region public methods

		/// <summary>
		/// Restores the reference to the User and UserUnavailabilityType from the transient values.
		/// </summary>
		/// <remarks>
		/// Necessary to check for uniqueness where those values are used.
		/// </remarks>
		/// <param name="user"></param>
		/// <param name="date"></param>
		/// <param name="type"></param>
		public void RestoreFromValues(User user, DateTime date, UserUnavailabilityType type)
		{
			// Sets the user, date and type together so that a uniqueness check on these three
			// values sees a complete record.
			this.User = user;
			this.UnavailabilityDate = date;
			this.UnavailabilityType = type;
		}

		#endregion public methods
	}
}
