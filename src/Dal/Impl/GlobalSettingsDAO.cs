/*
 * Saves global settings and loads one settings record from tbGlobalSettings by its business id,
 * through the inherited save and single-row load.
 */
using CalsaVel.Data;
using CalsaVel.Support;

namespace CalsaVel.Dal.Impl
{
    public class GlobalSettingsDAO : AbstractDAO, IGlobalSettingsDAO
    {
        public void Save(GlobalSettings _globalSettings)
        {
            SaveObject(_globalSettings);
        }

        public GlobalSettings LoadByBoId(string _boGlobalSettingsId)
        {
            return LoadSingle<GlobalSettings>("SELECT * FROM tbGlobalSettings WHERE boGlobalSettingsId = @p0", _boGlobalSettingsId);
        }
    }
}
