using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object for CompanyRelation.
	/// </summary>
	[Serializable]
	[PersistentClass("tbCompanyRelation", "tbCompanyRelation_ID")]
	public class CompanyRelation : Persistent
	{
		#region Fields

		/// <summary>
        /// The parent company of the relationship.
		/// </summary>
        private Company parentCompany;
				
		/// <summary>
        /// The child company of the relationship.
		/// </summary>
		private Company childCompany;

        /// <summary>
        /// The related custom attribute header.
        /// </summary>
        private CustomAttributeHeader customAttributeHeader;

		#endregion

		#region Persistent Properties

        /// <summary>
        /// The parent company of the relationship.
        /// </summary>
        [PersistentProperty("tbParentCompany_ID", Type = PersistentProperty.FK)]
        public virtual Company ParentCompany
        {
            // Parent and child are separate columns, so the relation has a direction; swapping the
            // two reverses it.
            get
            {
                return this.parentCompany;
            }
            set
            {
                this.parentCompany = value;
            }
        }

		/// <summary>
        /// The child company of the relationship.
		/// </summary>
        [PersistentProperty("tbChildCompany_ID", Type = PersistentProperty.FK)]
        public virtual Company ChildCompany
        {
            get
            {
                return this.childCompany;
            }
            set
            {
                this.childCompany = value;
            }
        }

        /// <summary>
        /// The related dynamic attribute header.
        /// </summary>
        [PersistentProperty("tbCustomAttributeHeader_ID",
             Type = PersistentProperty.FK)]
        public virtual CustomAttributeHeader CustomAttributeHeader
        {
            // CompanyRelation is also a known owner class, so this header links the relation's
            // custom attributes.
            get
            {
                return this.customAttributeHeader;
            }
            set
            {
                this.customAttributeHeader = value;
            }
        }
		#endregion
	}
}
