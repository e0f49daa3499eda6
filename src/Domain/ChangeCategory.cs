using System;

using CalsaVel.Domain.PersistenceSupport;


namespace CalsaVel.Domain {
	/// <summary>
	/// Maps to tbChangeCategory keyed by tbChangeCategory_ID, with an optional link to a Mandator.
	/// </summary>
	[Serializable]
	[ PersistentClass( "tbChangeCategory", "tbChangeCategory_ID" ) ]
	public class ChangeCategory : Persistent {
		private string _boChangeCategoryId = string.Empty;
		/// <summary>
		/// The category whose changes skip acceptance: they start at status 5 and get their
		/// forward schedule of changes at once.
		/// </summary>
		public const int CATEGORY_AUTO = 0;

		/// <summary>
		/// Stored as a plain int; CATEGORY_AUTO is the only named value.
		/// </summary>
		private int _category;
		private bool _releaseByOwner;
		private Mandator _mandator;

		[ PersistentProperty( "boChangeCategoryId" ) ]
		public string boChangeCategoryId {
			get {
				return this._boChangeCategoryId;
			}
			set {
				this._boChangeCategoryId = value;
			}
		}

		[ PersistentProperty( "category" ) ]
		public int category {
			get {
				return this._category;
			}
			set {
				this._category = value;
			}
		}

		[ PersistentProperty( "releaseByOwner" ) ]
		public bool releaseByOwner {
			get {
				return this._releaseByOwner;
			}
			set {
				this._releaseByOwner = value;
			}
		}

		/// <summary>
		/// Change and ChangeTemplate also carry their own mandator link, apart from the one on
		/// their category.
		/// </summary>
		[ PersistentProperty( "tbMandator_ID", Type = PersistentProperty.FK ) ]
		virtual public Mandator mandator {
			get {
				return this._mandator;
			}
			set {
				this._mandator = value;
			}
		}

		public ChangeCategory() {
		}
	}
}
