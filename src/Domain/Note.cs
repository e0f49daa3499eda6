/*
 * Persists a dated text note in tbNote, with its author stored as a foreign key to a User.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass("tbNote", "tbNote_ID")]
	public class Note : Persistent
	{
		private DateTime dateCreated;
		private string text;
		private User user;

		public Note()
		{
		}

		/// <summary>
		/// Assigns through the properties rather than the fields, so an override of the virtual
		/// User setter also runs during construction.
		/// </summary>
		public Note(DateTime dateCreated, string text, User user)
		{
			DateCreated = dateCreated;
			Text = text;
			User = user;
		}

		[PersistentProperty("dateCreated" )]
		public DateTime DateCreated
		{
			get { return dateCreated; }
			set { dateCreated = value; }
		}

		[PersistentProperty("text" )]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		[PersistentProperty("tbUser_ID" , Type=PersistentProperty.FK )]
		public virtual User User
		{
			get { return user; }
			set { user = value; }
		}
	}
}
