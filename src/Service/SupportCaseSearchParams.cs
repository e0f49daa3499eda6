/*
 * Holds the filter, keyword, sort and context values for one support-case search as a serializable
 * bag of fields with plain get/set properties and no logic of its own. Every setter stores the
 * value as given, with no checks, and every getter returns the stored reference, so the lists and
 * the criteria table stay shared with whoever assigned them. Unset text filters default to empty
 * strings, the status to -1, the custom-attribute group to 0, the flags to false and object
 * references to null. Only the two custom-attribute lists start out as empty lists.
 */
using System;
using System.Collections;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
    /// This class is a container class used for passing search parameters to SupportCaseManager regarding his SearchCases() method.
	/// </summary>
    [Serializable]
    public class SupportCaseSearchParams
    {
    #region Private Fields ***************************************

        /// <summary>
        /// Starts empty rather than null, but the setter also accepts null, so both states have to
        /// be read as "no case id".
        /// </summary>
        private string          _boCaseId                                   = string.Empty;
        /// <summary>
        /// -1 is the only unset value; because the field is an int, 0 or any other number is a real
        /// status filter.
        /// </summary>
        private int             _status                                     = -1; // Potential values: NEW, EDITING, CLOSED, INACTIV
        private string          _discriminator                              = string.Empty;
        /// <summary>
        /// Starts as null rather than an empty list, unlike the two custom-attribute lists below,
        /// so any code that enumerates it must check for null first.
        /// </summary>
        private IList           _supportTeamsOfSessionUser                  = null;
        /// <summary>
        /// Also null by default, with the same null check needed before use.
        /// </summary>
        private IList           _supportCategoryList                        = null;
        private string          _assignedToUserFreeTextFilter               = string.Empty;
        private string          _ownerUserFreeTextFilter                    = string.Empty;
        /// <summary>
        /// All seven flags start false and are set independently; nothing here keeps an "Only" flag
        /// and its wider counterpart consistent with each other.
        /// </summary>
        private bool            _includeOnlyEditedProblems                  = false;
        private bool            _includeOnlyAssignedProblems                = false;
        private bool            _includeOnlyOwnedByProblems                 = false;
        private bool            _includePrivateProblems                     = false;
        private bool            _hideClosed                                 = false;
        private bool            _includeEscalatedProblemsAlways             = false;
        private bool            _includeAssignedProblems                    = false;
        /// <summary>
        /// The default is 0, not -1 as for the status, so this group id has no negative unset
        /// value.
        /// </summary>
        private long            _configurationItemCustomAttributeGroup      = 0;
        private string          _keyWord                                    = string.Empty;
        /// <summary>
        /// These keyword flags are stored apart from KeyWord, so setting one without a keyword is
        /// not rejected here.
        /// </summary>
        private bool            _keywordSearchInSolutions                   = false;
        private bool            _keywordSearchInComments                    = false;
        private bool            _keywordSearchInPrivateComments             = false;
        private string          _externalTicketNumber                       = string.Empty;
        /// <summary>
        /// An untyped Hashtable that starts as null, so a caller must assign a table through
        /// AdditionalCriteria before adding entries to it.
        /// </summary>
        private Hashtable       _additionalCriteria                         = null;
        /// <summary>
        /// A free string; nothing here restricts it to known column names.
        /// </summary>
        private string          _sortColumn                                 = string.Empty;
        private string          _sortOrder                                  = string.Empty; // ASC or DESC
        /// <summary>
        /// Because the class is marked Serializable, any User, Problem or ConfigurationItem stored
        /// in these fields is serialized with the instance, so their types must support
        /// serialization.
        /// </summary>
        private User            _user                                       = null;
        private Problem         _problemForRelatedCasesSearch               = null;
        private string          _supportCaseConfigurationItemName           = string.Empty;
        private string          _supportCaseConfigurationItemBOId           = string.Empty;
        /// <summary>
        /// Created as an empty ArrayList so that items can be added through the getter straight
        /// away; a setter call replaces the list and also accepts null.
        /// </summary>
        private IList           _caseConfigurationItemsCustomAttributes     = new ArrayList();
        private IList           _configurationItemsCustomAttributes         = new ArrayList();
		private ConfigurationItem _configurationItem                        = null;
    #endregion Private Fields

    #region Public Properties ************************************
        
        /// <summary>
        /// Only cases with this BoCaseId are searched (if not null or empty)
        /// </summary>
        public string BOCaseId
        {
            get { return _boCaseId; }
            set { _boCaseId = value; }
        }

        /// <summary>
        /// Only cases with this status are searched (if not -1)
        /// </summary>
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Only cases with this Discriminator are searched (if not null or empty)
        /// </summary>
        public string Discriminator
        {
            get { return _discriminator; }
            set { _discriminator = value; }
        }

        /// <summary>
        /// In behalf to team restriction of session user only cases are searched where the supported configuration-item's 
        /// support-team-one corresponds with one the support teams of the session user
        /// </summary>
        public IList SupportTeamsOfSessionUser
        {
            // Returns the stored list itself, so later changes the caller makes to that list are
            // seen here too.
            get { return _supportTeamsOfSessionUser; }
            set { _supportTeamsOfSessionUser = value; }
        }

        public IList SupportCategoryList
        {
            get { return _supportCategoryList; }
            set { _supportCategoryList = value; }
        }

        public bool IncludeOnlyEditedProblems
        {
            get { return _includeOnlyEditedProblems; }
            set { _includeOnlyEditedProblems = value; }
        }

        public bool IncludeOnlyAssignedProblems
        {
            get { return _includeOnlyAssignedProblems; }
            set { _includeOnlyAssignedProblems = value; }
        }

        public bool IncludeOnlyOwnedByProblems
        {
            get { return _includeOnlyOwnedByProblems; }
            set { _includeOnlyOwnedByProblems = value; }
        }

        public bool IncludePrivateProblems
        {
            get { return _includePrivateProblems; }
            set { _includePrivateProblems = value; }
        }

        public bool HideClosed
        {
            get { return _hideClosed; }
            set { _hideClosed = value; }
        }

        public bool IncludeEscalatedProblemsAlways
        {
            get { return _includeEscalatedProblemsAlways; }
            set { _includeEscalatedProblemsAlways = value; }
        }

        public bool IncludeAssignedProblems
        {
            get { return _includeAssignedProblems; }
            set { _includeAssignedProblems = value; }
        }

        public long ConfigurationItemCustomAttributeGroup
        {
            get { return _configurationItemCustomAttributeGroup; }
            set { _configurationItemCustomAttributeGroup = value; }
        }

        public string AssignedToUserFreeTextFilter
        {
            get { return _assignedToUserFreeTextFilter; }
            set { _assignedToUserFreeTextFilter = value; }
        }

        public string OwnerUserFreeTextFilter
        {
            get { return _ownerUserFreeTextFilter; }
            set { _ownerUserFreeTextFilter = value; }
        }

        public string KeyWord
        {
            get { return _keyWord; }
            set { _keyWord = value; }
        }

        public bool KeywordSearchInSolutions
        {
            get { return _keywordSearchInSolutions; }
            set { _keywordSearchInSolutions = value; }
        }

        public bool KeywordSearchInComments
        {
            get { return _keywordSearchInComments; }
            set { _keywordSearchInComments = value; }
        }

        public bool KeywordSearchInPrivateComments
        {
            get { return _keywordSearchInPrivateComments; }
            set { _keywordSearchInPrivateComments = value; }
        }

        public string ExternalTicketNumber
        {
            get { return _externalTicketNumber; }
            set { _externalTicketNumber = value; }
        }

        public Hashtable AdditionalCriteria
        {
            // Returns the same table instance, so entries added through this getter land in the
            // stored criteria.
            get { return _additionalCriteria; }
            set { _additionalCriteria = value; }
        }

        public string SortColumn
        {
            get { return _sortColumn; }
            set { _sortColumn = value; }
        }

        public string SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; }
        }

        public User User
        {
            get { return _user; }
            set { _user = value; }
        }

        public Problem ProblemForRelatedCasesSearch
        {
            get { return _problemForRelatedCasesSearch; }
            set { _problemForRelatedCasesSearch = value; }
        }

        public ConfigurationItem ConfigurationItem
		{
			get { return _configurationItem; }
			set { _configurationItem=value; }
		}

		public string SupportCaseConfigurationItemName
        {
            get { return _supportCaseConfigurationItemName; }
            set { _supportCaseConfigurationItemName = value; }
        }

        public string SupportCaseConfigurationItemBOId
        {
            get { return _supportCaseConfigurationItemBOId; }
            set { _supportCaseConfigurationItemBOId = value; }
        }

        public IList CaseConfigurationItemsCustomAttributes
        {
            // Hands out the shared list, so entries added through this getter change the search
            // parameters directly.
            get { return _caseConfigurationItemsCustomAttributes; }
            set { _caseConfigurationItemsCustomAttributes = value; }
        }

        public IList ConfigurationItemsCustomAttributes
        {
            get { return _configurationItemsCustomAttributes; }
            set { _configurationItemsCustomAttributes = value; }
        }

    #endregion Public Properties
    
    } // EOC

} // EOnamespace
