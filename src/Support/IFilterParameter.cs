using System;
using System.Data;
using System.Data.SqlClient;

namespace CalsaVel.Support
{
    /// <summary>
    /// This interface defines all required attributes and methods of a filter parameter object.
    /// </summary>
    public interface IFilterParameter : ICloneable
    {
        #region public methods

        /// <summary>
        /// Generates a new ID for this parameter. This ID can be thought of being a primary key. ID's will be used 
        /// to identify parameters in a collection of filter parameters in all methods.
        /// </summary>
        void GenerateID();

        #endregion public methods

        #region public properties

        /// <summary>
        /// Once GenerateID() has been called for this object, every parameter of a filter gets its unique identifier.
        /// Generating an ID is mandatory for comparing two filters or to identify parameters.
        /// </summary>
        string ID
        {
            // Empty until GenerateID is called; comparing filters and finding parameters depend on
            // it.
            get;
        }

        /// <summary>
        /// Name of the parameter. Could be used to render a "real name" from a QueryAttribute for example.
        /// </summary>
        string Name
        {
            // Display name of the parameter.
            get;
        }

        /// <summary>
        /// Type of the value of the parameter. Typically this will be "string", "double", "enumeration".
        /// </summary>
        Type Type
        {
            // The value type decides which kind of object Value holds.
            get;
        }

        /// <summary>
        /// The value of the parameters value. It depends on the Type, which is the real type and which kind of value
        /// is used. For example, if the IsInteractive is set, Value must be a struct of type SelectionPair.
        /// 
        /// Sometimes a filter has only one parameter. In such cases Value can be of the main Type, that is "string"
        /// for example.
        /// </summary>
        object Value
        {
            // When IsInteractive is true this holds a SelectionPair; a single-parameter filter may
            // hold the main type directly.
            get;
            set;
        }

        /// <summary>
        /// If true, IsInteractive indicates, that the value of the parameter has an underlying DataTable, that could
        /// be used by the method which renders the filter parameter.
        /// </summary>
        bool IsInteractive
        {
            // True when the value comes from a DataTable of choices.
            get;
        }

        /// <summary>
        /// <para>Reflects the default value of the parameter.</para>
        /// 
        /// <para>
        /// If your parameter has no default value, just return the value saved in Value. Therefore Value should be
        /// initalized with the default value whithin the constructor.
        /// </para>
        /// </summary>
        object DefaultValue
        {
            // With no separate default, return Value, which the constructor should set to the
            // default.
            get;
        }

        /// <summary>
        /// <para>This flag defines, that the parameter was not populated from soma source but has no value.</para>
        /// 
        /// <para>
        /// The condition writer must be independent from the parameters and must check the IsEmpty flag and not
        /// for example wheter an string parameter is "" or null. This should be done within the parameter writer.
        /// </para>
        /// </summary>
        bool IsEmpty
        {
            // Condition writers must check this flag rather than testing the value for null or an
            // empty string.
            get;
            set;
        }

        /// <summary>
        /// An object of the QueryAttributeCollection class containing generic attributes for the parameter rendering. 
        /// </summary>
        QueryAttributeCollection Attributes
        {
            // Generic attributes used when rendering the parameter.
            get;
        }

        #endregion public properties
    }
}
