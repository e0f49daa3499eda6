using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The descriptions of a level are the tbDescription rows named in the relation table
    /// tbSupportLevel_tbDescription. The levels of a category are those of the teams assigned to
    /// it.
    /// </summary>
    public class SupportLevelDAO : AbstractDAO, ISupportLevelDAO
    {
        private const string LevelsOfCategory = "SELECT l.* FROM tbSupportLevel l WHERE l.tbSupportLevel_ID IN (SELECT t.tbSupportLevel_ID FROM tbSupportTeam t"
            + " JOIN tbSupportCategory_tbSupportTeam ct ON ct.tbSupportTeam_ID = t.tbSupportTeam_ID WHERE ct.tbSupportCategory_ID = @p0)";

        /// <summary>
        /// Throws EmptyResultDataAccessException when there is no level.
        /// </summary>
        public SupportLevel LoadLowestSupportLevel()
        {
            return LoadSingle<SupportLevel>("SELECT * FROM tbSupportLevel ORDER BY level, tbSupportLevel_ID LIMIT 1");
        }

        public SupportLevel LoadSupportLevelByLevel(int _level)
        {
            return LoadSingle<SupportLevel>("SELECT * FROM tbSupportLevel WHERE level = @p0", _level);
        }

        public SupportLevel LoadSupportLevelById(long _id)
        {
            return LoadById<SupportLevel>(_id);
        }

        /// <summary>
        /// The lowest and highest level of the category's teams; 0 and 0 when it has none.
        /// </summary>
        public SupportLevelRange LoadSupportLevelRangeBySupportCategory(SupportCategory _supportCategory)
        {
            DataTable table = Query("SELECT COALESCE(MIN(level), 0) AS minimumLevel, COALESCE(MAX(level), 0) AS maximumLevel FROM (" + LevelsOfCategory + ") q", _supportCategory);
            SupportLevelRange range = new SupportLevelRange();
            range.MinimumLevel = System.Convert.ToInt32(table.Rows[0]["minimumLevel"]);
            range.MaximumLevel = System.Convert.ToInt32(table.Rows[0]["maximumLevel"]);
            return range;
        }

        /// <summary>
        /// Null when the level has no description in the locale.
        /// </summary>
        public Description LoadSupportLevelDescription(SupportLevel _supportLevel, Locale _locale)
        {
            IList descriptions = LoadCollection<Description>("SELECT d.* FROM tbDescription d JOIN tbSupportLevel_tbDescription ld ON ld.tbDescription_ID = d.tbDescription_ID"
                + " WHERE ld.tbSupportLevel_ID = @p0 AND d.tbLocale_ID = @p1 ORDER BY d.tbDescription_ID LIMIT 1", _supportLevel, _locale);
            return descriptions.Count == 0 ? null : (Description)descriptions[0];
        }

        public IList LoadAllSupportLevels()
        {
            return LoadCollection<SupportLevel>("SELECT * FROM tbSupportLevel ORDER BY level");
        }

        /// <summary>
        /// A null level leaves none out.
        /// </summary>
        public IList LoadAllSupportLevelsExceptProvidedAndOrderByLevel(SupportLevel _level)
        {
            return LoadCollection<SupportLevel>("SELECT * FROM tbSupportLevel WHERE tbSupportLevel_ID <> @p0 ORDER BY level", _level != null ? _level.Id : 0L);
        }

        public DataTable LoadAllSupportLevelDescriptions()
        {
            return Query("SELECT l.boLocaleId, ld.tbSupportLevel_ID, d.description FROM tbSupportLevel_tbDescription ld JOIN tbDescription d ON d.tbDescription_ID = ld.tbDescription_ID"
                + " LEFT JOIN tbLocale l ON l.tbLocale_ID = d.tbLocale_ID");
        }

        /// <summary>
        /// The lowest level of the teams of the case's category; throws
        /// EmptyResultDataAccessException when the category has none.
        /// </summary>
        public SupportLevel getLowestSupportLevelForCase(Case _case)
        {
            return LoadSingle<SupportLevel>(LevelsOfCategory + " ORDER BY l.level LIMIT 1", _case.supportCategory);
        }
    }
}
