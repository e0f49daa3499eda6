/*
 * Loads, saves and deletes rows of tbDynamicGUIConfiguration, most of them picked by the name or
 * schema of their tbDynamicGUIType through a join. The OF_TYPE and CUSTOM fragments are joined so
 * that @p0 is always the type name and @p1 the mandator. CUSTOM keeps only non-internal rows of
 * exactly that mandator. LoadDynamicGuiConfigurationForGuiType falls back from custom to internal
 * rows. LoadCollection results are copied into typed lists by Typed.
 */
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Dynamic GUI configurations; internal ones are the system's, the others custom, of a
    /// mandator or (with none) of all.
    /// </summary>
    public class DynamicGUIConfigurationDAO : AbstractDAO, IDynamicGUIConfigurationDAO
    {
        /// <summary>
        /// Ends inside its WHERE clause, so any fragment appended to it must start with AND; only
        /// c.* is selected, so no columns of the joined type are returned.
        /// </summary>
        private const string OF_TYPE = "SELECT c.* FROM tbDynamicGUIConfiguration c JOIN tbDynamicGUIType t ON t.tbDynamicGUIType_ID = c.tbDynamicGUIType_ID WHERE t.name = @p0";

        private const string CUSTOM = " AND c.internal = false AND c.tbMandator_ID IS NOT DISTINCT FROM @p1";

        public DynamicGUIConfiguration LoadDynamicGuiConfigurationById(long _id)
        {
            return LoadById<DynamicGUIConfiguration>(_id);
        }

        public void DeleteDynamicGuiConfigurationById(long _id)
        {
            // Deletes by raw ID without loading the entity; an ID with no row deletes nothing.
            Execute("DELETE FROM tbDynamicGUIConfiguration WHERE tbDynamicGUIConfiguration_ID = @p0", _id);
        }

        /// <summary>
        /// The internal configurations of the type when asked for only those; else the custom ones of
        /// the mandator, or the internal ones when there are none.
        /// </summary>
        public IList<DynamicGUIConfiguration> LoadDynamicGuiConfigurationForGuiType(string _type, Mandator _mandator, bool _onlyInternal)
        {
            // When only internal ones are wanted the custom query is skipped, and the empty list
            // forces the fallback below. Example: a mandator with two custom rows of the type gets
            // those two; with none, it gets the internal rows.
            IList<DynamicGUIConfiguration> custom = _onlyInternal ? new List<DynamicGUIConfiguration>() : Typed(LoadCollection<DynamicGUIConfiguration>(OF_TYPE + CUSTOM + " ORDER BY c.tbDynamicGUIConfiguration_ID", _type, _mandator));
            // The internal query takes only @p0, so the mandator plays no part; if there are no
            // internal rows either, the result is an empty list.
            return custom.Count > 0 ? custom : Typed(LoadCollection<DynamicGUIConfiguration>(OF_TYPE + " AND c.internal = true ORDER BY c.tbDynamicGUIConfiguration_ID", _type));
        }

        public void SaveGuiConfiguration(DynamicGUIConfiguration _dynamicGuiConfiguration)
        {
            SaveObject(_dynamicGuiConfiguration);
        }

        public IList<DynamicGUIConfiguration> LoadAllDynamicGuiConfigurations()
        {
            return Typed(LoadCollection<DynamicGUIConfiguration>("SELECT * FROM tbDynamicGUIConfiguration ORDER BY tbDynamicGUIConfiguration_ID"));
        }

        /// <summary>
        /// The configurations of the mandator and those of no mandator.
        /// </summary>
        public IList<DynamicGUIConfiguration> LoadAllDynamicGuiConfigurations(Mandator _mandator)
        {
            // Internal and custom rows are both included; plain = is used here, so a mandator
            // passed as SQL NULL matches only through the IS NULL branch.
            return Typed(LoadCollection<DynamicGUIConfiguration>("SELECT * FROM tbDynamicGUIConfiguration WHERE tbMandator_ID = @p0 OR tbMandator_ID IS NULL ORDER BY tbDynamicGUIConfiguration_ID", _mandator));
        }

        public IList<DynamicGUIConfiguration> LoadDynamicGuiConfigurationsForSchema(string _schema, Mandator _mandator)
        {
            // Same join as OF_TYPE but filtered on the type's schemaType instead of its name.
            return Typed(LoadCollection<DynamicGUIConfiguration>("SELECT c.* FROM tbDynamicGUIConfiguration c JOIN tbDynamicGUIType t ON t.tbDynamicGUIType_ID = c.tbDynamicGUIType_ID"
                                                                 + " WHERE t.schemaType = @p0 AND (c.tbMandator_ID = @p1 OR c.tbMandator_ID IS NULL) ORDER BY c.tbDynamicGUIConfiguration_ID", _schema, _mandator));
        }

        public IList<DynamicGUIConfiguration> LoadAllDynamicGuiConfigurationsForGuiType(DynamicGUIType _type, Mandator _mandator)
        {
            return Typed(LoadCollection<DynamicGUIConfiguration>("SELECT * FROM tbDynamicGUIConfiguration WHERE tbDynamicGUIType_ID = @p0 AND (tbMandator_ID = @p1 OR tbMandator_ID IS NULL)"
                                                                 + " ORDER BY tbDynamicGUIConfiguration_ID", _type, _mandator));
        }

        /// <summary>
        /// Whether there is a custom configuration of the type for the mandator (for all mandators
        /// when it is null).
        /// </summary>
        public bool CheckIfCustomDynamicGuiConfigurationExists(string _guiType, Mandator _mandator)
        {
            // Uses the same type and mandator rules as the custom branch of
            // LoadDynamicGuiConfigurationForGuiType; EXISTS yields a boolean, which the cast
            // unboxes.
            return (bool)Scalar("SELECT EXISTS (" + OF_TYPE + CUSTOM + ")", _guiType, _mandator);
        }

        public void DeleteCustomDynamicGuiConfiguration(string _guiType, Mandator _mandator)
        {
            // Picks the IDs through the same join and CUSTOM filter, then deletes them, so
            // internal configurations and those of other mandators stay.
            Execute("DELETE FROM tbDynamicGUIConfiguration WHERE tbDynamicGUIConfiguration_ID IN (SELECT c.tbDynamicGUIConfiguration_ID FROM tbDynamicGUIConfiguration c"
                    + " JOIN tbDynamicGUIType t ON t.tbDynamicGUIType_ID = c.tbDynamicGUIType_ID WHERE t.name = @p0" + CUSTOM + ")", _guiType, _mandator);
        }

        /// <summary>
        /// Copies into a new list; the foreach cast throws InvalidCastException if an element is
        /// not a DynamicGUIConfiguration.
        /// </summary>
        private static IList<DynamicGUIConfiguration> Typed(IList _list)
        {
            List<DynamicGUIConfiguration> result = new List<DynamicGUIConfiguration>();
            foreach (DynamicGUIConfiguration configuration in _list) result.Add(configuration);
            return result;
        }
    }
}
