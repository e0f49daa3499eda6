using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// Support levels, ordered by their numeric level.
    /// </summary>
    public interface ISupportLevelManager : IDescriptionManager  
    {
        // GET LOWEST SUPPORT LEVEL
        SupportLevel GetLowestSupportLevel();

        /// <summary>
        /// Looks up by the numeric level, not by the record ID.
        /// </summary>
        SupportLevel GetSupportLevelByLevel(int _level);

        // GET ALL SUPPORT LEVELS EXCEPT EXCLUDED
        IList GetAllSupportLevelsExceptProvidedAndOrderByLevel(SupportLevel _level);

        IList GetAllSupportLevel();

        SupportLevel GetSupportLevelById(long _id);

        /// <summary>
        /// Returns the range of levels allowed for the category.
        /// </summary>
        SupportLevelRange GetSupportLevelRangeBySupportCategory(SupportCategory _supportCategory);

        Description GetSupportLevelDescription(SupportLevel _supportLevel, Locale _locale);

        /// <summary>
        /// Returns the lowest support level for the support case. If the support case
        /// has an assigned team, the lowest level is defined by this team. Else it's
        /// defined by its support category.
        /// </summary>
        SupportLevel GetLowestSupportLevelForCase(Case _incident);
    }
}
