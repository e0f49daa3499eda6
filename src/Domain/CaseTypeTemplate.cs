/*
 * Stored case type template made of a boCaseTypeTemplateId string and four boolean flags, each
 * tagged with its PersistentProperty column name. The class has no logic, and every flag is read
 * and written as is.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain {
	[Serializable]
	[ PersistentClass( "tbCaseTypeTemplate", "tbCaseTypeTemplate_ID" ) ]
	public class CaseTypeTemplate : Persistent {
		private string _boCaseTypeTemplateId = string.Empty;
		/// <summary>
		/// All four flags start false, so a new template has each option off until a setter turns
		/// it on. The flags are independent, and no setter checks the others.
		/// </summary>
		private bool _eightDReport = false;
		private bool _eightDReportResponsibility = false;
		private bool _sendOverWebService = false;
		private bool _malfunction = false;

		[ PersistentProperty( "boCaseTypeTemplateId" ) ]
		public string boCaseTypeTemplateId {
			get {
				return this._boCaseTypeTemplateId;
			}
			set {
				this._boCaseTypeTemplateId = value;
			}
		}

		[ PersistentProperty( "eightDReport" ) ]
		public bool eightDReport {
			get {
				return this._eightDReport;
			}
			set {
				this._eightDReport = value;
			}
		}

		[ PersistentProperty( "eightDReportResponsibility" ) ]
		public bool eightDReportResponsibility {
			get {
				return this._eightDReportResponsibility;
			}
			set {
				this._eightDReportResponsibility = value;
			}
		}

		[ PersistentProperty( "sendOverWebService" ) ]
		public bool sendOverWebService {
			get {
				return this._sendOverWebService;
			}
			set {
				this._sendOverWebService = value;
			}
		}

		[ PersistentProperty( "malfunction" ) ]
		public bool malfunction {
			get {
				return this._malfunction;
			}
			set {
				this._malfunction = value;
			}
		}

		public CaseTypeTemplate() {
		}
	}
}
