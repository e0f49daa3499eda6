/*
 * Persistent entity for table tbSupportLevel, keyed by tbSupportLevel_ID, with an id, a name and
 * an integer level; the descriptions list is not mapped.
 */
using System;
using System.Collections;

using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Summary description for SupportLevel.
	/// </summary>
    [Serializable] 
	[PersistentClass("tbSupportLevel","tbSupportLevel_ID")]
	public class SupportLevel : Persistent
	{
        /// <summary>
        /// Equals the default value of _level, so a new instance reports level Undefined until a
        /// level is assigned.
        /// </summary>
        public const int Undefined = 0;

		private string _boSupportLevelId = string.Empty;
	    private string _name = string.Empty;
		private int _level;
		/// <summary>
		/// Null until it is assigned, and no attribute maps it.
		/// </summary>
		private ArrayList _descriptions = null;

        [PersistentProperty("boSupportLevelId")]
		public string boSupportLevelId
		{
			get { return _boSupportLevelId; }
			set { _boSupportLevelId = value; }
		}

		[PersistentProperty("name")]
		public string name
		{
            get { return _name; }
            set { _name = value; }
		}

		[PersistentProperty("level")]
		public int level
		{
			get { return  _level; }
			set { _level = value; }
		}

		public ArrayList descriptions
		{
			get { return _descriptions; }
			set { _descriptions = value; }
		}
    }
}
