using System;
using System.Collections;


namespace CalsaVel.Domain.PersistenceSupport
{
	/// <summary>
	/// Attribute that is used to mark normal POCOs to be persitent. The usage
	/// of this attribute causes classes that inherit from Persistent (and their
	/// persistent properties) to be persistable to the persistent store. 
	/// </summary>
	[Serializable]
	[AttributeUsage( AttributeTargets.Class )]
	public class PersistentClass : Attribute
	{
		/// <summary>
		/// Both names default to empty strings; GetPersistentClass rejects an attribute whose table
		/// or key name is null or empty.
		/// </summary>
		private string mTableName = String.Empty;
		private string mPkName = String.Empty;
		/// <summary>
		/// Default fetch depth. Only the three-argument constructor can change it.
		/// </summary>
		private int mFetchDepth = 2;
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="_tableName">Name of the table containing the entities of this class.</param>
		/// <param name="_pkName">Name of the PRIMARY KEY in the persistence store (e.g. table).</param>
		public PersistentClass( string _tableName, string _pkName ) 
		{
			mTableName = _tableName;
			mPkName = _pkName;
		}

		/// <summary>
		/// Constructor with fetchDepth.
		/// </summary>
		/// <param name="_tableName">Name of the table containing the entities of this class.</param>
		/// <param name="_pkName">Name of the PRIMARY KEY in the persistence store (e.g. table).</param>
		/// <param name="_fetchDepth">fetchDepth that shall be used instead of the default of 2</param>
		public PersistentClass( string _tableName, string _pkName, int _fetchDepth ) 
		{
			mTableName = _tableName;
			mPkName = _pkName;
			mFetchDepth = _fetchDepth;
		}
		
		public string TableName
		{
			get{ return mTableName; }
		}

		public string PkName
		{
			get{ return mPkName; }			
		}

		public int FetchDepth
		{
			get{ return mFetchDepth; }
		}	

		/// <summary>
		/// Static method that returns the PersistentClass defined in the
		/// attribute tablename.
		/// </summary>
		/// <param name="_persistentType">A persistent class.</param>
		/// <returns>Instance of PersistentClass containing all PersistentClass definitions for the class.</returns>
		public static PersistentClass GetPersistentClass( Type _persistentType ) 
		{
			PersistentClass result = null;
			// Because inherit is true, a subclass without its own attribute picks up the attribute
			// of its nearest base class. Only the first attribute returned is used.
			IEnumerator metaDataEnumerator = _persistentType.GetCustomAttributes( typeof( PersistentClass ), true ).GetEnumerator( );   
			if( metaDataEnumerator.MoveNext( ) ) 
			{
				result = (PersistentClass) metaDataEnumerator.Current;
				if( String.IsNullOrEmpty( result.TableName ) || String.IsNullOrEmpty( result.PkName ) )   
				{
					// Thrown when the attribute is present but its table name or key name is null
					// or empty.
					throw new Exception( "Either table name or primary key was not supplied for instance of "
						+ _persistentType.FullName );
				}
			}
			else if( !_persistentType.IsAbstract )
			{
				throw new Exception( "There was no PersistentClass attribute supplied for " 
					+ _persistentType.FullName );					
			}
			return result;
		}
	}
}
