/*
 * Stored pair of strings, an external company number and its card numbers, both starting empty.
 * cardNumbers is held as a single string, and nothing here parses it.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain {
	[Serializable]
	[ PersistentClass( "tbCompanyPSCCards", "tbCompanyPSCCards_ID" ) ]
	public class CompanyPSCCards : Persistent {
		private string _externalCompanyNumber = string.Empty;
		private string _cardNumbers = string.Empty;

		[ PersistentProperty( "externalCompanyNumber" ) ]
		public string externalCompanyNumber {
			get {
				return this._externalCompanyNumber;
			}
			set {
				this._externalCompanyNumber = value;
			}
		}

		[ PersistentProperty( "cardNumbers" ) ]
		public string cardNumbers {
			get {
				return this._cardNumbers;
			}
			set {
				this._cardNumbers = value;
			}
		}

		public CompanyPSCCards() {
		}
	}
}
