using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using CalsaVel.Domain.PersistenceSupport;
using Spring.Data.Common;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// IConditionBuilder for PostgreSQL. The statement has no leading AND or OR: the first term of
    /// the statement and of each brace goes without one, e.g. "a = @c1_0 AND (b IS NULL OR c &lt; @c1_1)".
    /// An AND or OR given with the first term of a brace joins the brace to what comes before it.
    /// Every value becomes a parameter, named c&lt;builder&gt;_&lt;index&gt; so that the parameters of several
    /// builders and of AbstractDAO (p0, p1, ...) can go into one command.
    /// </summary>
    public class PostgreSqlConditionBuilder : IConditionBuilder
    {
        private static int builders;

        private readonly string prefix = "c" + Interlocked.Increment(ref builders) + "_";
        private readonly StringBuilder statement = new StringBuilder();
        private int openBraces;
        /// <summary>
        /// Braces opened but not yet written: they are written with the next term, after its AND or OR.
        /// </summary>
        private int pendingBraces;

        public PostgreSqlConditionBuilder(IDbParameters _parameters)
        {
            Parameters = _parameters;
        }

        public string ConditionStatement
        {
            get { return statement.ToString(); }
        }

        public IDbParameters Parameters { get; set; }

        public int NumberOpenBraces
        {
            get { return openBraces; }
        }

        public void OpenBrace()
        {
            openBraces++;
            pendingBraces++;
        }

        /// <summary>
        /// Closing a brace that got no term drops it.
        /// </summary>
        public void CloseBrace()
        {
            openBraces--;
            if (pendingBraces > 0) pendingBraces--;
            else statement.Append(")");
        }

        public void AddANDStatement(string _statement)
        {
            Add("AND", _statement);
        }

        public void AddANDStatementNull(string _fieldName, bool _isNull)
        {
            Add("AND", NullTest(_fieldName, _isNull));
        }

        public void AddANDStatement(string _fieldName, object _value, string _dbOperator)
        {
            Add("AND", _fieldName + " " + _dbOperator + " " + AddParameter(_value));
        }

        public void AddORStatement(string _statement)
        {
            Add("OR", _statement);
        }

        public void AddORStatementNull(string _fieldName, bool _isNull)
        {
            Add("OR", NullTest(_fieldName, _isNull));
        }

        public void AddORStatement(string _fieldName, object _value, string _dbOperator)
        {
            Add("OR", _fieldName + " " + _dbOperator + " " + AddParameter(_value));
        }

        public string CreateValueListFromCollection<T>(IList _valueList)
        {
            return CreateValueListFromCollection(_valueList);
        }

        /// <summary>
        /// Adds each value (a persistent object is bound as its id) as a parameter of this builder and
        /// returns their names, comma separated, for "IN (...)"; "NULL" for an empty list. The SQL
        /// must run with these Parameters.
        /// </summary>
        public string CreateValueListFromCollection(IList _valueList)
        {
            List<string> names = new List<string>();
            foreach (object value in _valueList) names.Add(AddParameter(value));
            return names.Count == 0 ? "NULL" : string.Join(",", names);
        }

        /// <summary>
        /// As CreateValueListFromCollection, each value bound as its string.
        /// </summary>
        public string CreateStringValueListFromCollection(IList _valueList)
        {
            List<string> values = new List<string>();
            foreach (object value in _valueList) values.Add(Convert.ToString(value));
            return CreateValueListFromCollection(values);
        }

        public void AddParameterCollection(IDbParameters _addParameters)
        {
            for (int i = 0; i < _addParameters.Count; i++)
            {
                Parameters.AddWithValue(_addParameters[i].ParameterName, _addParameters[i].Value);
            }
        }

        private void Add(string _conjunction, string _term)
        {
            if (statement.Length > 0) statement.Append(" ").Append(_conjunction).Append(" ");
            statement.Append('(', pendingBraces).Append(_term);
            pendingBraces = 0;
        }

        private static string NullTest(string _fieldName, bool _isNull)
        {
            return _fieldName + (_isNull ? " IS NULL" : " IS NOT NULL");
        }

        /// <summary>
        /// Returns the placeholder of the new parameter.
        /// </summary>
        private string AddParameter(object _value)
        {
            string name = prefix + Parameters.Count;
            Parameters.AddWithValue(name, _value);
            return "@" + name;
        }
    }
}
