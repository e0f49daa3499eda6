/*
 * Stored configuration item holding a name, an acronym, an int status, creation and last-change
 * dates, a change count, two flags, a comment string, and FK links to a mandator, a custom
 * attribute header and an attachment header. Every property is a plain accessor tagged with its
 * PersistentProperty column name. Setting one property never touches dateLastChanged or
 * numberChanges, so any update to those two comes from outside this class.
 */
using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain {
	[Serializable]
	[ PersistentClass( "tbConfigurationItem", "tbConfigurationItem_ID" ) ]
	public class ConfigurationItem : Persistent {
		private string _boConfigurationItemId = string.Empty;
		private string _name = string.Empty;
		private string _acronym = string.Empty;
		/// <summary>
		/// Starts at 0, which ConfigurationItemStatus.getName renders as Deleted. The setter takes
		/// any int.
		/// </summary>
		private int _status = 0;
		private DateTime _dateCreated = DateTime.MinValue;
		private DateTime _dateLastChanged = DateTime.MinValue;
		private bool _isExternallyManaged = false;
		/// <summary>
		/// These fields have no initializer, so numberChanges starts at 0 and
		/// isRelevantForAvailabilityCalculation starts false.
		/// </summary>
		private int _numberChanges;
		private bool _isRelevantForAvailabilityCalculation;
		/// <summary>
		/// kommentar keeps this spelling in both the property and its PersistentProperty name.
		/// </summary>
		private string _kommentar = string.Empty;
		private Mandator _mandator;
		private CustomAttributeHeader _customAttributeHeader;
		private AttachmentHeader _attachmentHeader;

		[ PersistentProperty( "boConfigurationItemId" ) ]
		public string boConfigurationItemId {
			get {
				return this._boConfigurationItemId;
			}
			set {
				this._boConfigurationItemId = value;
			}
		}

		[ PersistentProperty( "name" ) ]
		public string name {
			get {
				return this._name;
			}
			set {
				this._name = value;
			}
		}

		[ PersistentProperty( "acronym" ) ]
		public string acronym {
			get {
				return this._acronym;
			}
			set {
				this._acronym = value;
			}
		}

		[ PersistentProperty( "status" ) ]
		public int status {
			get {
				return this._status;
			}
			set {
				this._status = value;
			}
		}

		[ PersistentProperty( "isExternallyManaged" ) ]
		public bool isExternallyManaged {
			get {
				return this._isExternallyManaged;
			}
			set {
				this._isExternallyManaged = value;
			}
		}

		[ PersistentProperty( "isRelevantForAvailabilityCalculation" ) ]
		public bool isRelevantForAvailabilityCalculation {
			get {
				return this._isRelevantForAvailabilityCalculation;
			}
			set {
				this._isRelevantForAvailabilityCalculation = value;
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

		[ PersistentProperty( "dateLastChanged" ) ]
		public DateTime dateLastChanged {
			get {
				return this._dateLastChanged;
			}
			set {
				this._dateLastChanged = value;
			}
		}

		[ PersistentProperty( "numberChanges" ) ]
		public int numberChanges {
			get {
				return this._numberChanges;
			}
			set {
				this._numberChanges = value;
			}
		}

		[ PersistentProperty( "kommentar" ) ]
		public string kommentar {
			get {
				return this._kommentar;
			}
			set {
				this._kommentar = value;
			}
		}

		[ PersistentProperty( "tbMandator_ID", Type = PersistentProperty.FK ) ]
		virtual public Mandator mandator {
			get {
				return this._mandator;
			}
			set {
				this._mandator = value;
			}
		}

		/// <summary>
		/// CustomAttributeHeader and AttachmentHeader share the names of their types, unlike the
		/// lowercase mandator. Both are held by reference and may be null.
		/// </summary>
		[ PersistentProperty( "tbCustomAttributeHeader_ID", Type = PersistentProperty.FK ) ]
		virtual public CustomAttributeHeader CustomAttributeHeader {
			get {
				return this._customAttributeHeader;
			}
			set {
				this._customAttributeHeader = value;
			}
		}

		[ PersistentProperty( "tbAttachmentHeader_ID", Type = PersistentProperty.FK ) ]
		virtual public AttachmentHeader AttachmentHeader {
			get {
				return this._attachmentHeader;
			}
			set {
				this._attachmentHeader = value;
			}
		}

		public ConfigurationItem() {
		}
	}
}
