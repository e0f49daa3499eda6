/*
 * Holds the persisted settings of a custom attribute template, plus a fixed set of UI element
 * names. CustomAttributeTemplate is a persistence-tagged record. Each property wraps one private
 * field and carries a PersistentProperty column name, mandator is its only foreign-key
 * association, and no property checks or changes what it stores. CustomAttributeUIElements keeps
 * the string names of five UI elements and returns them together through GetAll. The two types
 * share no state. Their only link is the text stored in uiElement, and nothing in its setter
 * limits that text to these five names.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    /// <summary>
    /// Template that holds information about the rendering of a CustomAttribute object.
    /// Each CustomAttribute is created by a CustomAttributeTemplate automatically by copying (only for one level deep!) all its fields.
    /// This way they are all merged in their rendering, but the ITSM administrator still has control.
    /// </summary>
    [Serializable]
    [PersistentClass("tbCustomAttributeTemplate", "tbCustomAttributeTemplate_ID")]
    public class CustomAttributeTemplate : Persistent
    {
        #region Properties
        /// <summary>
        /// Identifier column boCustomAttributeTemplateId, separate from the key column
        /// tbCustomAttributeTemplate_ID named on the class. It starts as an empty string, not null.
        /// </summary>
        [PersistentProperty("boCustomAttributeTemplateId")]
        public string boCustomAttributeTemplateId
        {
            set { _boCustomAttributeTemplateId = value; }
            get { return _boCustomAttributeTemplateId; }
        }

        /// <summary>
        /// Stored as free text whatever the UI element is. The setter does no conversion, so a
        /// checkbox default is kept as text as well.
        /// </summary>
        [PersistentProperty("defaultValue")]
        public string defaultValue
        {
            set { _defaultValue = value; }
            get { return _defaultValue; }
        }

        /// <summary>
        /// Defaults to false, so a new template is not mandatory until this is set.
        /// </summary>
        [PersistentProperty("isMandatory")]
        public bool isMandatory
        {
            set { _isMandatory = value; }
            get { return _isMandatory; }
        }

        [PersistentProperty("ownerClass")]
        public string ownerClass
        {
            set { _ownerClass = value; }
            get { return _ownerClass; }
        }

        /// <summary>
        /// Plain string: the setter accepts any text, including values that are not
        /// CustomAttributeUIElements constants. Its initial empty value matches none of them.
        /// </summary>
        [PersistentProperty("uiElement")]
        public string uiElement
        {
            set { _uiElement = value; }
            get { return _uiElement; }
        }

        /// <summary>
        /// Kept as text and never evaluated in this class. Empty is the initial state.
        /// </summary>
        [PersistentProperty("validationExpression")]
        public string validationExpression
        {
            set { _validationExpression = value; }
            get { return _validationExpression; }
        }

        /// <summary>
        /// Stored as one string; nothing in this class splits or parses it.
        /// </summary>
        [PersistentProperty("valueList")]
        public string valueList
        {
            set { _valueList = value; }
            get { return _valueList; }
        }

        /// <summary>
        /// Starts at 0 for every new template, so templates never given an order all share the same
        /// value.
        /// </summary>
        [PersistentProperty("displayOrder")]
        public int displayOrder
        {
            set { _displayOrder = value; }
            get { return _displayOrder; }
        }

        [PersistentProperty("exportName")]
        public string exportName
        {
            set { _exportName = value; }
            get { return _exportName; }
        }

        [PersistentProperty("exportURL")]
        public string exportURL
        {
            set { _exportURL = value; }
            get { return _exportURL; }
        }

        [PersistentProperty("visibleInPool")]
        public bool visibleInPool
        {
            set { _visibleInPool = value; }
            get { return _visibleInPool; }
        }
        #endregion

        #region Association properties
        /// <summary>
        /// Foreign-key association tagged with column tbMandator_ID. It is virtual and null until
        /// assigned, so a new template has no Mandator.
        /// </summary>
        [PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
        virtual public Mandator mandator
        {
            set { _mandator = value; }
            get { return _mandator; }
        }
        #endregion

        #region Member variables
        /// <summary>
        /// Initial values: strings are empty rather than null, flags are false, the order is 0 and
        /// mandator is null. A freshly constructed template reads back these values until its
        /// setters are called.
        /// </summary>
        private string _boCustomAttributeTemplateId = string.Empty;
        private string _defaultValue = string.Empty;
        private bool _isMandatory = false;
        private string _ownerClass = string.Empty;
        private string _uiElement = string.Empty;
        private string _validationExpression = string.Empty;
        private string _valueList = string.Empty;
        private int _displayOrder = 0;
        private string _exportName = string.Empty;
        private string _exportURL = string.Empty;
        private bool _visibleInPool = false;
        private Mandator _mandator = null;
        #endregion
    }

    //--------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Constants and helper functions for the UI elements
    /// </summary>
    //--------------------------------------------------------------------------------------------------------------
    public class CustomAttributeUIElements
    {
        #region Constants
        //--------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// UI element for a single-line text box
		/// </summary>
        //--------------------------------------------------------------------------------------------------------------
        public const string TextBox = "TextBox";

        //--------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// UI element for a drop-down list box
        /// </summary>
        //--------------------------------------------------------------------------------------------------------------
        public const string ListBox = "ListBox";

        //--------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// UI element for a checkbox
        /// </summary>
        //--------------------------------------------------------------------------------------------------------------
        public const string CheckBox = "CheckBox";

        //--------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// UI element which is invisible
        /// </summary>
        //--------------------------------------------------------------------------------------------------------------
        public const string Hidden = "Hidden";

        //--------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// UI element for autolookup textbox
        /// </summary>
        //--------------------------------------------------------------------------------------------------------------
        public const string AutoLookupTextBox = "AutoLookupTextBox";
        #endregion

        //--------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Returns all elements as an array
        /// </summary>
        /// <returns>Array of elements in the form string[]</returns>
        //--------------------------------------------------------------------------------------------------------------
        public static string[] GetAll()
        {
            // Builds a new array on each call, so a caller that changes its copy leaves later
            // results untouched. The order is TextBox, ListBox, CheckBox, Hidden,
            // AutoLookupTextBox.
            return new string[]
                {
                    TextBox,
                    ListBox,
                    CheckBox,
                    Hidden,
                    AutoLookupTextBox
                };
        }
    }
}
