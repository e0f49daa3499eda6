/*
 * Reads support levels through the injected DAO. As an IDescriptionManager, it also builds a
 * lookup table of localized level descriptions plus one default entry per level. Apart from
 * GetAllDescriptions, each method forwards directly to a DAO call.
 */
using System.Collections;
using System.Data;
using log4net;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation {

	/// <summary>
	/// Description of SupportLevelManager.
	/// </summary>
	public class SupportLevelManager : ISupportLevelManager, IDescriptionManager {

		#region variables
	
		private ISupportLevelDAO supportLevelDAO;
		#endregion	
		#region properties
	
		public CalsaVel.Data.ISupportLevelDAO SupportLevelDAO { set{supportLevelDAO = value; } }
        #endregion	

		#region implementation

		public SupportLevel GetLowestSupportLevel()
		{
			return supportLevelDAO.LoadLowestSupportLevel();
		}

        public SupportLevel GetSupportLevelById(long _Id)
        {
            return this.supportLevelDAO.LoadSupportLevelById(_Id);
        }

	    /// <summary>
	    /// Looks up by the level number, whereas GetSupportLevelById uses the record id.
	    /// </summary>
	    public SupportLevel GetSupportLevelByLevel(int _level)
	    {
	        return this.supportLevelDAO.LoadSupportLevelByLevel(_level);
	    }

	    public SupportLevelRange GetSupportLevelRangeBySupportCategory(SupportCategory _supportCategory)
	    {
	        return this.supportLevelDAO.LoadSupportLevelRangeBySupportCategory(_supportCategory);
	    }

        public IList GetAllSupportLevelsExceptProvidedAndOrderByLevel(SupportLevel _level)
        {
            return this.supportLevelDAO.LoadAllSupportLevelsExceptProvidedAndOrderByLevel(_level);
        }

        public IList GetAllSupportLevel()
        {
            return this.supportLevelDAO.LoadAllSupportLevels();
        }
		
        /// <summary>
        /// Builds one Hashtable from two DAO reads: the localized description rows first, then one
        /// default entry per support level.
        /// </summary>
        public Hashtable GetAllDescriptions()
		{
			Hashtable result = new Hashtable();
			DataTable table = supportLevelDAO.LoadAllSupportLevelDescriptions();			
			int i;
            string key;
			
			for(i=0; i<table.Rows.Count; i++) 
			{
				// The key is the locale id, a hyphen, then the level id, so locale de with level 5
				// gives "de-5". Hashtable.Add throws ArgumentException if two rows produce the
				// same key.
				key = table.Rows[i]["boLocaleId"] + "-" + table.Rows[i]["tbSupportLevel_ID"];
				result.Add(key, table.Rows[i]["description"]);
			}
				
            IList list = supportLevelDAO.LoadAllSupportLevels();
            for (int j = 0; j < list.Count; j++)
            {
            	SupportLevel supportLevel = (SupportLevel)list[j];
                // Default keys take the form "DEFAULT-5" for level 5 and map to the level's
                // boSupportLevelId instead of a description text.
                string defaultKey = "DEFAULT-" + supportLevel.Id;
                result.Add(defaultKey, supportLevel.boSupportLevelId);
            }
			return result;
		}
		
        public Description GetSupportLevelDescription(SupportLevel _supportLevel, Locale _locale)
		{
			return supportLevelDAO.LoadSupportLevelDescription(_supportLevel, _locale);
		}

        public SupportLevel GetLowestSupportLevelForCase(Case _incident)
        {
            return this.supportLevelDAO.getLowestSupportLevelForCase(_incident);
        }
		#endregion
	}
}
