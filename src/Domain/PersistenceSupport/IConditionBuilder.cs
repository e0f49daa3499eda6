using System.Collections;
using Spring.Data.Common;

namespace CalsaVel.Domain.PersistenceSupport
{
	/// <summary>
	/// Enumeration of all possible statement types.
	/// </summary>
	public enum ConditionStatementTypes
	{
		/// <summary>
		/// Condition statement in the where-block of the sql-statement.
		/// </summary>
		WHERE = 1,
		
		/// <summary>
		/// Condition statement in the having-block of the sql-statement.
		/// </summary>
		HAVING = 2,
		
		/// <summary>
		/// Condition statement in the join-block of the sql-statement.
		/// </summary>
		JOIN = 3
	}


	/// <summary>
	/// Interface for building the condition part of a multi-db complient SQL Statement 
	/// The ConditionStatementType defines where in the SQL Statement the condition is located (WHERE, HAVING, JOIN)
	/// </summary>
	public interface IConditionBuilder
	{
		/// <summary>
		/// Returns the complete condition statement without the Where of the sql statement!
		/// (AND XXXX = @XXXX OR XXXX = @XXXX)
		/// </summary>
		string ConditionStatement { get; }
		
		/// <summary>
		/// IDbParameters of the condition statement.
		/// </summary>
		IDbParameters Parameters { get; set; }

		/// <summary>
		/// Returns the number of currently open braces in the condition statement
		/// </summary>
		int NumberOpenBraces { get; }

		/// <summary>
		/// Inserts an open brace into the condition statement
		/// </summary>
		void OpenBrace();

		/// <summary>
		/// Inserts an closing brace into the condition statement
		/// </summary>
		void CloseBrace();
		

		/// <summary>
		/// Adds a "AND ________" statement to the condition statement
		/// </summary>
		/// <param name="_statement">The statement, e.g. myField like 'myquote-char'quote'myquote-char'</param>
		void AddANDStatement(string _statement);
		
		/// <summary>
		/// Adds a "AND  fieldname IS NULL" statement to the condition statement
		/// </summary>
		/// <param name="_fieldName">string</param>
		/// <param name="_isNull">bool</param>
		void AddANDStatementNull(string _fieldName, bool _isNull);

		/// <summary>
		/// Adds a "AND  fieldname dboperator @value" statement to the condition statement
		/// </summary>
		/// <param name="_fieldName">string</param>
		/// <param name="_value">object</param>
		/// <param name="_dbOperator">string</param>
		void AddANDStatement(string _fieldName, object _value, string _dbOperator);

	
		/// <summary>
		/// Adds a "OR  statement" to the condition statement
		/// </summary>
		/// <param name="_statement">the statement</param>
		void AddORStatement(string _statement);

		/// <summary>
		/// Adds a "OR  fieldname IS NULL" statement to the condition statement
		/// </summary>
		/// <param name="_fieldName">string</param>
		/// <param name="_isNull">bool</param>
		void AddORStatementNull(string _fieldName, bool _isNull);


		/// <summary>
		/// Adds a "OR  fieldname dboperator @value" statement to the condition statement
		/// </summary>
		/// <param name="_fieldName">string</param>
		/// <param name="_value">object</param>
		/// <param name="_dbOperator">string</param>
		void AddORStatement(string _fieldName, object _value, string _dbOperator);


		/// <summary>
		/// Creates a datatype depending value-string to be added to the sql-statement from a collection of persistent objects
		/// p.e. value collection
		/// 0        ,
		/// 1 ,2,3,4
		/// 5,6,7,8,9
		/// 10,11,2,3,4
		/// 5,6,7,8,9
		/// 10
		/// 
		/// db complient
		/// </summary>
		string CreateValueListFromCollection<T>(IList _valueList);
		
		/// <summary>
		/// Creates a multi-type database complicent value-string to be added to the sql-statement from a collection
		/// p.e. value collection
		/// 0        ,
		/// 1 ,2,3,4
		/// 5,6,7,8,9
		/// 10,11,2,3,4
		/// 5,6,7,8,9
		/// 10
		/// </summary>
		string CreateValueListFromCollection(IList _valueList);
		
		/// <summary>
		/// Creates a multi-type database complicent string value-string to be added to the sql-statement from a collection
		/// p.e. value collection
		/// "val0"        ,
		/// "val1" ,"val2","val3","val4"
		/// "val5","val6","val7","val8","val9"
		/// "val10","val11","val2","val3","val4"
		/// "val5","val6","val7","val8","val9"
		/// "val10"
		/// </summary>
		string CreateStringValueListFromCollection(IList _valueList);

		/// <summary>
		/// Adds all parameters of the provided IDbParameters interface to the condition statements parameter list.
		/// </summary>
		void AddParameterCollection(IDbParameters _addParameters);
	}
}
