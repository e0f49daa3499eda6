using System;
using System.Collections;
using Spring.Context;
using Spring.Data;
using Spring.Data.Common;
using Spring.Objects.Factory;

namespace CalsaVel.Domain.PersistenceSupport
{
	/// <summary>
	/// Interface for database handling with lazy loading and db provider independancy
	/// </summary>
	public interface IPersistenceTemplate:IAdoOperations,ICommonAdoOperations
	{

		/// <summary>
		/// Gets or sets the ApplicationContext property.
		/// </summary>
		/// <value>Spring-ApplicationContext</value>
		IApplicationContext ApplicationContext { get; set;}
		
		
		/// <summary>
		/// Creates a new IConditionBuilder instance
		/// </summary>
		/// <returns>IConditionBuilder instance</returns>
		IConditionBuilder CreateConditionBuilder();
		IConditionBuilder CreateConditionBuilder(ConditionStatementTypes _conditionStatement);
		
		/// <summary>
		/// Resize persistence cache of provided type to 1
		/// </summary>
		/// <param name="_type">Type of cachedObject</param>
		void ResetCache(Type _type);
		
		/// <summary>
		/// Loads an object by id
		/// </summary>
		/// <param name="_type">Type of the object</param>
		/// <param name="_id">id of the object</param>
		/// <returns>Domain object</returns>
		Persistent LoadObjectById(Type _type, long _id);
		
		/// <summary>
		/// Loads a single object by the given query statement
		/// </summary>
		/// <param name="_type">Type of the object</param>
		/// <param name="_commandText">The sql string containg no Where clause (where clause will be added by inheriting classes!)</param>
		/// <param name="_parameters">_parameters</param>
		/// <returns>Domain object</returns>
		Persistent LoadObjectByQuery(Type _type, string _commandText, IDbParameters _parameters);



		/// <summary>
		/// Loads a single object by the given condition statement
		/// </summary>
		/// <param name="_type">Type of the object</param>
		/// <param name="_condition">IConditionBuilder providing the Where Clause according to the needs of the database system used</param>
		/// <returns>Domain object</returns>
		Persistent LoadObjectByConditional(Type _type, IConditionBuilder _condition);


		/// <summary>
		/// Save the persistent object in the database (create or update)
		/// </summary>
		/// <param name="_persistent">Persistent object to save</param>
		void SaveObject(Persistent _persistent);

		/// <summary>
		/// Deletes the persistent object in the database
		/// </summary>
		/// <param name="_persistent">Persistent object to delete</param>
		void DeleteObject(Persistent _persistent);
		
		/// <summary>
		/// Returns a value-string containing a list of ids
		/// e.g. 
		/// 0        ,
		/// 1 ,2,3,4
		/// 5,6,7,8,9
		/// 10,11,2,3,4
		/// 5,6,7,8,9
		/// 10
		/// </summary>
		/// <param name="_persistentCollection">collection of persistent objects</param>
		/// <returns>Full ValueString to be used in sql statements</returns>
		string CreateIdListFromPersistentCollection(IList _persistentCollection);

		/// <summary>
		/// Loads a collection of objects by the given list statement
		/// </summary>
		/// <param name="_type"></param>
		/// <param name="_commandText">The sql string containg no Where clause (where clause will be added by inheriting classes!)</param>
		/// <param name="_parameters">_parameters</param>
		/// <returns>Domain object</returns>
		IList LoadObjectCollectionByQuery(Type _type, string _commandText, IDbParameters _parameters);


		/// <summary>
		/// Loads a collection of objects by the given condition statement
		/// </summary>
		/// <param name="_type">Type of the object</param>
		/// <param name="_condition">IConditionBuilder providing the Where Clause according to the needs of the database system used</param>
		/// <returns>Domain object</returns>
		IList LoadObjectCollectionByConditional(Type _type, IConditionBuilder _condition);

        /// <summary>
        /// Loads a collection of objects by the given condition statement
        /// </summary>
        /// <param name="_type">Type of the object</param>
        /// <param name="_condition">IConditionBuilder providing the Where Clause according to the needs of the database system used</param>
        /// <param name="_orderByStatement">string</param>
        /// <returns>Domain object</returns>
        IList LoadObjectCollectionByConditional(Type _type, IConditionBuilder _condition, string _orderByStatement);

		/// <summary>
		/// Loads all objects of the same type
		/// </summary>
		/// <param name="_type">Type of the object</param>
		/// <returns>Domain object</returns>
		IList LoadObjectCollection(Type _type);

		/// <summary>
		/// Returns the IDbProvider to be used with this IPersistenceTemplate
		/// </summary>
		/// <returns>The IDbProvider</returns>
		IDbProvider GetDbProvider();


		/// <summary>
		/// Initializes a single Persistent Object
		/// </summary>
		/// <param name="_persistentObject">Persistent to be initialized</param>
		void Initialize(Persistent  _persistentObject);

		/// <summary>
		/// Creates a Deep-Object-Clone by reading all values from database
		/// </summary>
		/// <param name="_persistentObject">Existing Persistent</param>
		/// <param name="_persistentType">Type of the existing Persistent object</param>
		/// <returns> a deep clone</returns>
		Persistent CreateDeepClone(Persistent _persistentObject, Type _persistentType);


        ///<summary>
        ///Query the current connection for the object found in the corresponding table at the corresponding
        ///id and delete it
        ///</summary>
        ///<param name="_id">the id to search for</param>
        ///<param name="_idColumn">the column the id is related to</param>
        ///<param name="_table">the table name to search</param>
        void DeleteByIdFromTable(long _id, string _idColumn, string _table);
	}
}
