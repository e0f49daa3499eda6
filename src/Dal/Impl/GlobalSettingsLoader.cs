using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Loads the stored global settings; Config/persistence.xml makes its Load the factory method
    /// of the object "globalSettings", which every object given IGlobalSettings gets.
    /// </summary>
    public class GlobalSettingsLoader
    {
        public IPersistenceTemplate PersistenceTemplate { get; set; }

        /// <summary>
        /// Returns the row with boGlobalSettingsId 'default', or null when there is none.
        /// </summary>
        public GlobalSettings Load()
        {
            IConditionBuilder condition = PersistenceTemplate.CreateConditionBuilder();
            condition.AddANDStatement("boGlobalSettingsId", "default", "=");
            return (GlobalSettings)PersistenceTemplate.LoadObjectByConditional(typeof(GlobalSettings), condition);
        }
    }
}
