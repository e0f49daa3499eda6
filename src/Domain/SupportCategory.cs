/*
 * Persistent entity for table tbSupportCategory, keyed by tbSupportCategory_ID, holding a
 * category's settings, its foreign-key references and its collections. Scalar settings and
 * references carry PersistentProperty attributes, with the references marked FK; the collections
 * in the Many-To-Many region carry none. A category can point at a parent of the same type, so
 * categories can form a tree through parentCategory.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{

	/// <summary>
	/// Summary description for SupportCategory.
	/// </summary>
	[Serializable] 
	[PersistentClass("tbSupportCategory", "tbSupportCategory_ID")]
	public class SupportCategory : Persistent
	{
		private string _boSupportCategoryId = string.Empty;
		/// <summary>
		/// Unlike the other flags, createCases starts true, so a new category has it on unless it
		/// is cleared; the auto-property flags below start false.
		/// </summary>
		private bool _createCases = true;
		private string _emailSenderAddress = string.Empty;
		/// <summary>
		/// Starts at 1 rather than 0, and nothing in this class keeps it consistent with
		/// parentCategory.
		/// </summary>
		private int _hierarchyLevel = 1;
		/// <summary>
		/// Each recipient list is a single string column, and its contents are not parsed here.
		/// </summary>
		private string _escalationLevel1RecipientList = string.Empty;
        private string _escalationLevel2RecipientList = string.Empty;

        [PersistentProperty("boSupportCategoryId")]
		public string boSupportCategoryId
		{
			get { return _boSupportCategoryId; }
			set { _boSupportCategoryId = value; }
		}

		[PersistentProperty("createCases")]
		public bool createCases
		{
			get { return _createCases; }
			set { _createCases = value; }
		}

		[PersistentProperty("hierarchyLevel")]
		public int hierarchyLevel
		{
			get { return _hierarchyLevel; }
			set { _hierarchyLevel = value; }
		}

		[PersistentProperty("emailSenderAddress")]
		public string emailSenderAddress
		{
			get { return _emailSenderAddress; }
			set { _emailSenderAddress = value; }
		}

        /// <summary>
        /// Auto-properties carry the mapping attribute in the same way as the field-backed
        /// properties above.
        /// </summary>
        [PersistentProperty("enableEscalation")]
        public bool enableEscalation { get; set; }
		
		[PersistentProperty("sendEmailNotification")]
        public bool sendEmailNotification { get; set; }

        [PersistentProperty("sendCustomerEmailNotifications")]
        public bool sendCustomerEmailNotifications { get; set; }

        [PersistentProperty("sendSurveyEmailNotifications")]
        public bool sendSurveyEmailNotifications { get; set; }
        
		[PersistentProperty("escalationLevel1RecipientList")]
		public string escalationLevel1RecipientList
		{
			get { return _escalationLevel1RecipientList; }
			set { _escalationLevel1RecipientList = value; }
		}

		[PersistentProperty("escalationLevel2RecipientList")]
		public string escalationLevel2RecipientList
		{
			get { return _escalationLevel2RecipientList; }
			set { _escalationLevel2RecipientList = value; }
		}

        [PersistentProperty("categoryForServiceCallIncidentsFromMobileClient")]
        public bool categoryForServiceCallIncidentsFromMobileClient { get; set; }

		#region Associations

        #region One-To-Many

        /// <summary>
        /// Self-reference: the parent is another SupportCategory stored through
        /// tbParentCategory_ID, and it is null when unset.
        /// </summary>
        [PersistentProperty("tbParentCategory_ID", Type = PersistentProperty.FK)]
        public virtual SupportCategory parentCategory { get; set; }

        [PersistentProperty("tbPriorityGroup_ID", Type = PersistentProperty.FK)]
        public virtual CasePriorityGroup priorityGroup { get; set; }

        /// <summary>
        /// Three properties reference Classification (error, solution and service), each through
        /// its own column, so one category can use a different classification for each role.
        /// </summary>
        [PersistentProperty("tbErrorClassification_ID", Type = PersistentProperty.FK)]
        public virtual Classification ErrClassification { get; set; }

        [PersistentProperty("tbSolutionClassification_ID", Type = PersistentProperty.FK)]
        public virtual Classification SolClassification { get; set; }
        
        [PersistentProperty("tbWorkingHourGroup_ID", Type = PersistentProperty.FK)]
        public virtual WorkingHourGroup workingHourGroup { get; set; }
        
        [PersistentProperty("tbConfigurationItem_ID", Type = PersistentProperty.FK)]
        public virtual ConfigurationItem configurationItem { get; set; }

        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        public virtual Mandator mandator { get; set; }

        /// <summary>
        /// These two bools are virtual like the references. TimeTrackingMandatory is stored
        /// independently of TimeTrackingEnabled, with no check between them.
        /// </summary>
        [PersistentProperty("timeTrackingEnabled")]
        public virtual bool TimeTrackingEnabled { get; set; }

        [PersistentProperty("timeTrackingMandatory")]
        public virtual bool TimeTrackingMandatory { get; set; }

        [PersistentProperty("tbServiceClassification_ID", Type = PersistentProperty.FK)]
        public virtual Classification ServiceClassification { get; set; }
        
        #endregion

        #region Many-To-Many

        /// <summary>
        /// These collections have no PersistentProperty attribute and start null, so callers must
        /// assign them before use.
        /// </summary>
        public IList supportTeams { get; set; }
        public IList subCategories { get; set; }
        public IList supportCases { get; set; }
        public IList descriptions { get; set; }
        public IList customAttributeGroups { get; set; }

        #endregion

        #endregion

	}
}
