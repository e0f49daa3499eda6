/*
 * Stores one filter of a search: a fixed Id, a name, an expression name, its parameter collection
 * and two flags. New filters start enabled and outside the simple search. Clone gives a shallow
 * copy, so original and clone share one FilterParameterCollection until a caller replaces
 * Parameters, as Search.CloneFilters does.
 */
using System;

namespace CalsaVel.Support
{
    [Serializable]
    sealed class Filter: IFilter, ICloneable
    {
        public Filter(string _id, string _name, string _expression, 
            FilterParameterCollection _parameters)
        {
            this._id = _id;
            this._name = _name;
            this._expression = _expression;
            this._parameters = _parameters;
            _enabled = true;
        }

        /// <summary>
        /// FilterCollection keys filters by Id, and the field is readonly, so a filter's key cannot
        /// change once it is stored.
        /// </summary>
        readonly string _id;
        string _name;
        string _expression;
        FilterParameterCollection _parameters;
        bool _enabled;
        bool _isInSimpleSearch;
        #region IFilter Members

        public string Id
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ExpressionName
        {
            get { return _expression; }
            set { _expression = value; }
        }

        public FilterParameterCollection Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool IsInSimpleSearch
        {
            get { return _isInSimpleSearch; }
            set { _isInSimpleSearch = value; }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
