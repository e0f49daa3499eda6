/*
 * Attribute that tags a public property as persisted, carrying a storage name and a kind: FIELD,
 * FK or COLLECTION. getPersistenPropertyAttributes walks a type's public instance properties and
 * takes at most one such attribute from each. It fills in that property's name and type on the
 * attribute before collecting it.
 */
using System;
using System.Collections;
using System.Reflection;

namespace CalsaVel.Domain.PersistenceSupport
{
	/// <summary>
	/// Marks properties of persitable classes and relationships to be mapped
	/// to the persistent storage, e.g. database.
	/// </summary>
	[Serializable]
	[AttributeUsage( AttributeTargets.Property )]
	public class PersistentProperty : Attribute
	{
	
		/// <summary>
		/// Default
		/// </summary>
		public const int FIELD = 0;

		public const int FK = 1;
		
		public const int COLLECTION = 2;	
		
		/// <summary>
		/// Holds one of FIELD, FK or COLLECTION. It stays FIELD unless the usage sets Type
		/// explicitly.
		/// </summary>
		private int type = 0;
      
		private string persistentName = String.Empty;

        private string transientName = String.Empty;

		private Type mTransientType;

		public PersistentProperty( string _persistentName )
		{
			persistentName = _persistentName;
		}
		
		public int Type
		{
			get{ return type; }
			set{ type = value; }
		}
		
		public string PersistentName
		{
			get{ return persistentName; }
		}

        /// <summary>
        /// Set only by getPersistenPropertyAttributes. An attribute that has not passed through
        /// that scan has an empty name and a null TransientType.
        /// </summary>
        public string TransientName
        {
            get { return transientName; }
            set { transientName = value; }
        }

		public Type TransientType
		{
			get { return mTransientType; }
			set { mTransientType = value; }
		}

		public static PersistentProperty[] getPersistenPropertyAttributes( Type _persistentType ) 
		{
			PropertyInfo[] propertyInfos = _persistentType.GetProperties( BindingFlags.Public | BindingFlags.Instance );
			ArrayList persistentPropertyList = new ArrayList( );
			
			for( int i = 0; i < propertyInfos.Length; i++ ) 
			{ 
				PersistentProperty[] ppas = (PersistentProperty[]) propertyInfos[ i ].GetCustomAttributes( typeof( PersistentProperty ), true );
				// A property carrying more than one PersistentProperty attribute makes the whole
				// scan throw, naming the type and the property.
				if( ppas.Length > 1 ) 
				{
					throw new Exception( "There was too many PersistentProperty attributes supplied for Type:"
						+ _persistentType.FullName + " and Property: " + propertyInfos[ i ].Name );
				}
				if( ppas.Length > 0 ) 
				{
					ppas[ 0 ].TransientName = propertyInfos[ i ].Name;
					ppas[ 0 ].TransientType = propertyInfos[ i ].PropertyType;
					persistentPropertyList.Add( ppas[ 0 ] );
				}
			}	
			
			// Properties without the attribute are skipped. A type with none yields an empty
			// array, not null.
			return (PersistentProperty[]) persistentPropertyList.ToArray( typeof( PersistentProperty ) );
		}	
	}
}
