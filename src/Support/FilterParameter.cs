/*
 * Models typed query parameters and the ordered collection that holds them.
 * FilterParameterCollection.CreateFilterParameter resolves a type name and builds the closed
 * FilterParameter<T> by reflection through its internal constructor. That constructor converts the
 * string default into T and seeds Value with it. Each parameter carries a random Guid ID,
 * regenerated after deserialization when missing; collections clone parameter by parameter and
 * compare position by position for compatibility.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace CalsaVel.Support
{
    [Serializable]
    sealed class FilterParameter<T> : IFilterParameter, ICloneable
    {
        readonly string _name;
        readonly bool _isInteractive;
        readonly T _defaultValue;
        readonly QueryAttributeCollection _attributes;
        T _value;
        bool _isEmpty;
        /// <summary>
        /// Guid string set by GenerateID; the main constructor chains to the parameterless one, so
        /// every new instance gets one, and Clone copies it, so a cloned parameter keeps the same
        /// ID.
        /// </summary>
        string _id;

        internal FilterParameter()
        {
            GenerateID();
        }

        /// <summary>
        /// A null or empty name throws ArgumentException. Attribute pairs are copied into a new
        /// collection; with null attributes the field stays null.
        /// </summary>
        internal FilterParameter(string _parameterName,
            bool _isInteractive, object _defaultValue, IEnumerable<KeyValuePair<string, string>> _attributes) : this()
        {
            if (string.IsNullOrEmpty(_parameterName))
            {
                throw new ArgumentException("_parameterName");
            }

            if (_attributes != null)
            {
                this._attributes = new QueryAttributeCollection();

                foreach (KeyValuePair<string, string> pair in _attributes)
                {
                    this._attributes[pair.Key] = pair.Value;
                }
            }

            _name = _parameterName;
            this._isInteractive = _isInteractive;

            // A null default, or one whose ToString is empty, leaves DefaultValue and Value at
            // default(T). Otherwise, for T = int and default "5", Convert.ChangeType yields 5 and
            // Value starts as 5.
            if (_defaultValue != null && !string.IsNullOrEmpty(_defaultValue.ToString()))
            {
                // _defaultValue can be serialized object of original type or a string
                this._defaultValue = (T)Convert.ChangeType(_defaultValue, typeof(T));
                Value = DefaultValue;
            }
        }

        public void GenerateID()
        {
            _id = Guid.NewGuid().ToString();
        }

        #region IFilterParameter Members

        public string ID
        {
            get { return _id; }
        }
        
        public string Name
        {
            get { return _name; }
        }

        public Type Type
        {
            get { return typeof(T); }
        }

        public T Value
        {
            get { return _value; }
            set { _value = value; }
        }

        object IFilterParameter.Value
        {
            get { return Value; }
            set 
            {
                // IConvertible inputs such as the string "12" are converted, giving 12 for T =
                // int; any other value, null included, goes to the direct cast and must already be
                // a T.
                if (value is IConvertible)
                {
                    Value = (T)Convert.ChangeType(value, typeof(T));
                }
                else
                {
                    Value = (T)value;
                }
            }
        }

        public T DefaultValue
        {
            get { return _defaultValue; }
        }

        object IFilterParameter.DefaultValue
        {
            get { return DefaultValue; }
        }

        public bool IsEmpty
        {
            get { return _isEmpty; }
            set { _isEmpty = value; }
        }

        public bool IsInteractive
        {
            get { return _isInteractive; }
        }
        
        public QueryAttributeCollection Attributes
        {
            // Each call returns a new QueryAttributeCollection built over _attributes with the
            // read-only flag set.
            get { return new QueryAttributeCollection(_attributes, true); }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone is shallow: the clone shares _attributes and keeps the same ID,
            // DefaultValue and Value.
            FilterParameter<T> cloned = (FilterParameter<T>)MemberwiseClone();
            return cloned;
        }

        #endregion
        
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext _context)
        {
            // Fills in an ID when deserialized data leaves _id null or empty, so every live
            // parameter has one.
            if (string.IsNullOrEmpty(_id))
            {
                GenerateID();
            }
        }
    }

    [Serializable]
    public sealed class FilterParameterCollection : System.Collections.ObjectModel.Collection<IFilterParameter>, ICloneable
    {
        /// <summary>
        /// Linear ordinal search by name; returns the first match, or null when no parameter has
        /// that name.
        /// </summary>
        public IFilterParameter this[string _key]
        {
            get
            {
                foreach (IFilterParameter parameter in this)
                {
                    if (parameter.Name == _key)
                    {
                        return parameter;
                    }
                }
                
                return null;
            }
        }

        /// <summary>
        /// Compatible means the same count and, at each index, the same name (ordinal) and the same
        /// Type. Order counts: [From:DateTime, To:DateTime] and [To:DateTime, From:DateTime] are
        /// not compatible. A null argument is never compatible.
        /// </summary>
        public bool IsCompatibleTo(FilterParameterCollection _anotherCollection)
        {
            if (_anotherCollection != null && _anotherCollection.Count == Count)
            {
                for (int i = 0; i < Count; i++)
                {
                    IFilterParameter parameter1 = Items[i];
                    IFilterParameter parameter2 = _anotherCollection.Items[i];
                    bool sameName = string.Equals(parameter1.Name, parameter2.Name, StringComparison.Ordinal);
                    bool sameType = parameter1.Type.Equals(parameter2.Type);
                    
                    if (!sameName || !sameType)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public static bool AreCompatible(FilterParameterCollection _first, FilterParameterCollection _second)
        {
            // Two nulls are compatible; a null and a non-null never are, whichever side is null.
            return _first != null ? _first.IsCompatibleTo(_second) : _second == null;
        }

        public static IFilterParameter CreateFilterParameter(string _parameterName, string _parameterTypeName, 
            bool _isInteractive, string _defaultValue)
        {
            return CreateFilterParameter(_parameterName, _parameterTypeName, 
                _isInteractive, _defaultValue, (IEnumerable<KeyValuePair<string, string>>)null);
        }

        public static IFilterParameter CreateFilterParameter(string _parameterName, string _parameterTypeName, 
            bool _isInteractive, string _defaultValue, IEnumerable<KeyValuePair<string, string>> _attributes)
        {
            Type typeOfGenericTypeDefinition = typeof(FilterParameter<>);
            // Type.GetType must resolve the name, e.g. "System.Int32" gives FilterParameter<int>;
            // types outside the calling assembly and the core library need an assembly-qualified
            // name.
            Type[] substitutionTypes = { Type.GetType(_parameterTypeName) };
            Type typeOfReal = typeOfGenericTypeDefinition.MakeGenericType(substitutionTypes);
            // NonPublic binding is needed because the FilterParameter<T> constructors are
            // internal.
            BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance;
            
            IFilterParameter createdFilterParameter = (IFilterParameter)Activator.CreateInstance(typeOfReal, 
                bindingFlags, null, new object[] { _parameterName, _isInteractive, _defaultValue, _attributes }, null);

            return createdFilterParameter;
        }

        #region ICloneable Members

        public object Clone()
        {
            // Builds a new list of per-parameter clones, so adding or removing items on the copy
            // leaves the original's list alone; each clone still shares its attributes with its
            // source.
            FilterParameterCollection newCollection = new FilterParameterCollection();

            foreach (IFilterParameter parameter in this)
            {
                IFilterParameter newParam = (IFilterParameter)parameter.Clone();

                newCollection.Add(newParam);
            }

            return newCollection;
        }

        #endregion
    }
}
