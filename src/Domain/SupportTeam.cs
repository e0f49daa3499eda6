/*
 * Persistent entity for table tbSupportTeam, keyed by tbSupportTeam_ID, with a mapped name and
 * foreign keys to Mandator and SupportLevel. The users and supportCategories lists carry no
 * mapping attribute and start null, so they must be filled before use.
 */
using System;
using System.Collections;

using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Summary description for SupportTeam.
	/// </summary>
    [Serializable] 
	[PersistentClass("tbSupportTeam", "tbSupportTeam_ID")]
	public class SupportTeam : Persistent
    {
        private string _name = string.Empty;
        private Mandator _mandator = null;
        private SupportLevel _supportLevel = null;
        private ArrayList _users = null;
        private ArrayList _supportCategories = null;

        [PersistentProperty("name")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
	
		[PersistentProperty("tbMandator_ID", Type= PersistentProperty.FK)]
		public virtual Mandator mandator
		{
			get { return _mandator; }
			set { _mandator = value; }
		}

		// tbSupportTeam : tbSupportLevel is One-To-Many relation
		[PersistentProperty("tbSupportLevel_ID", Type= PersistentProperty.FK)]
		public virtual SupportLevel supportLevel
		{
			get { return _supportLevel; }
			set { _supportLevel = value; }
		}
		
		/// <summary>
		/// The setter replaces the stored reference, and the getter returns that same list, so
		/// changes made through it affect this team.
		/// </summary>
		public ArrayList users
		{
			get{ return _users; }
			set{ _users = value; }
		}

		public ArrayList supportCategories
		{
			get{ return _supportCategories; }
			set{ _supportCategories = value; }
		}
	}
}
