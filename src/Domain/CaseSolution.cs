/*
 * Holds one stored solution record for a support case: its text, creation time, a flag for sending
 * it to the customer, and links to a user, the case, two classification items and a custom
 * attribute header. Every property carries a PersistentProperty column name, and the five object
 * links are marked FK and declared virtual, so a subclass can override them.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain {
	[Serializable]
	[ PersistentClass( "tbCaseSolution", "tbCaseSolution_ID" ) ]
	public class CaseSolution : Persistent {
		private string _boCaseSolutionId = string.Empty;
		/// <summary>
		/// Starts at DateTime.MinValue, so a solution built with the parameterless constructor has
		/// that date until one is assigned.
		/// </summary>
		private DateTime _dateCreated = DateTime.MinValue;
		private string _solutionText = string.Empty;

		[ PersistentProperty( "boCaseSolutionId" ) ]
		public string boCaseSolutionId {
			get {
				return this._boCaseSolutionId;
			}
			set {
				this._boCaseSolutionId = value;
			}
		}

		[ PersistentProperty( "dateCreated" ) ]
		public DateTime dateCreated {
			get {
				return this._dateCreated;
			}
			set {
				this._dateCreated = value;
			}
		}

		[ PersistentProperty( "solutionText" ) ]
		public string solutionText {
			get {
				return this._solutionText;
			}
			set {
				this._solutionText = value;
			}
		}

		[ PersistentProperty( "sendToCustomer" ) ]
		public bool sendToCustomer { get; set; }

		[ PersistentProperty( "tbUser_ID" , Type = PersistentProperty.FK) ]
		public virtual User user { get; set; }

		[ PersistentProperty( "tbSupportCase_ID" , Type = PersistentProperty.FK) ]
		public virtual Case supportCase { get; set; }

		/// <summary>
		/// Both the error and the solution classification use ClassificationItem, so only the
		/// column name tells the two links apart.
		/// </summary>
		[ PersistentProperty( "tbErrorClassificationItem_ID" , Type = PersistentProperty.FK) ]
		public virtual ClassificationItem ErrClassificationItem { get; set; }

		[ PersistentProperty( "tbSolutionClassificationItem_ID" , Type = PersistentProperty.FK) ]
		public virtual ClassificationItem SolClassificationItem { get; set; }

		[ PersistentProperty( "tbCustomAttributeHeader_ID" , Type = PersistentProperty.FK ) ]
		public virtual CustomAttributeHeader customAttributeHeader { get; set; }

		public CaseSolution() {
		}
	}
}
