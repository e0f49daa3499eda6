/*
 * Stored case type that carries only its boCaseTypeId string, which is empty until set, beside
 * whatever Persistent supplies.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain {
	[Serializable]
	[ PersistentClass( "tbCaseType", "tbCaseType_ID" ) ]
	public class CaseType : Persistent {
		private string _boCaseTypeId = string.Empty;

		[ PersistentProperty( "boCaseTypeId" ) ]
		public string boCaseTypeId {
			get {
				return this._boCaseTypeId;
			}
			set {
				this._boCaseTypeId = value;
			}
		}

		public CaseType() {
		}
	}
}
