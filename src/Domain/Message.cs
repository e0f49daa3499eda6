/*
 * Maps one message row of tbMessage: its type, three timestamps, the address fields, subject,
 * plain and HTML bodies, a privacy flag, and foreign keys to a User and a support Case. The
 * properties only store and return their backing fields. MaxDBLength reports a fixed limit that no
 * property here applies, so any length check must be done by the code that reads it.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass( "tbMessage", "tbMessage_ID" )]
	public class Message : Persistent
	{
		/// <summary>
		/// This field is not mapped to a column and can only be read through MaxDBLength, so every
		/// instance reports 1024.
		/// </summary>
		private int _maxDataBaseLength = 1024; 
		private MessageType _type;
		/// <summary>
		/// All three dates stay DateTime.MinValue until they are assigned.
		/// </summary>
		private DateTime _date=DateTime.MinValue;
		private DateTime _dateReceived=DateTime.MinValue;
		private DateTime _dateSent=DateTime.MinValue;
		private string _from=string.Empty;
		private string _to=string.Empty;
		private string _cc=string.Empty;
		private string _bcc=string.Empty;
		private string _subject=string.Empty;
		private string _text=string.Empty;
		private bool   _isPrivate=false;
		private User _user = null;	
		private Case _supportCase = null;		
	
		public int MaxDBLength 
		{
			get { return this._maxDataBaseLength; } 
		}
		[PersistentProperty("type")]
		public MessageType Type 
		{
			get { return this._type; }
			set { this._type = value; }
		}
		[PersistentProperty("date")]
		public DateTime Date
		{
			get {return this._date;}
			set {_date = value;}
		}
		[PersistentProperty("dateReceived")]
		public DateTime DateReceived
		{
			get {return this._dateReceived;}
			set {this._dateReceived=value;}
		}
		[PersistentProperty("dateSent")]
		public DateTime DateSent
		{
			get {return this._dateSent;}
			set 
			{
				this._dateSent=value;
			}
		}
		[PersistentProperty("from")]
		public string From
		{
			get {return this._from;}
			set {this._from=value;}
		}
		[PersistentProperty("to")]
		public string To
		{
			get {return this._to;}
			set {this._to=value;}
		}
		[PersistentProperty("cc")]
		public string Cc
		{
			get {return this._cc;}
			set {this._cc=value;}
		}
		[PersistentProperty("bcc")]
		public string Bcc
		{
			get {return this._bcc;}
			set {this._bcc=value;}
		}
		[PersistentProperty("subject")]
		public string Subject
		{
			get {return this._subject;}
			set {this._subject=value;}
		}
		[PersistentProperty("text")]
		public string Text
		{
			get {return this._text;}
			set {this._text=value;}
		}
		/// <summary>
		/// This is the only auto-property here, so unlike the other strings it starts as null
		/// rather than string.Empty.
		/// </summary>
		[PersistentProperty("htmlText")]
		public string HtmlText { get; set; }
		[PersistentProperty("isPrivate")]
		public bool IsPrivate
		{
			get {return this._isPrivate;}
			set {this._isPrivate=value;}
		}
		/// <summary>
		/// Marked as a foreign key, so the column holds the User's key. Because the property is
		/// virtual, a subclass can override its accessors.
		/// </summary>
		[PersistentProperty("tbUser_ID", Type=PersistentProperty.FK)]
		public virtual User User
		{
			get {return this._user;}
			set {this._user=value;}
		}
		[PersistentProperty("tbSupportCase_ID", Type=PersistentProperty.FK)]
		public virtual Case SupportCase
		{
			get {return this._supportCase;}
			set {this._supportCase=value;}
		}
	}
}
