/*
 * Reads tbDynamicGUIType rows by name, by schema, or all of them, with lists ordered by name. The
 * collections from LoadCollection are copied into typed lists by Typed.
 */
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class DynamicGUITypeDAO : AbstractDAO, IDynamicGUITypeDAO
    {
        public DynamicGUIType LoadGUITypeByType(string _type)
        {
            return LoadSingle<DynamicGUIType>("SELECT * FROM tbDynamicGUIType WHERE name = @p0", _type);
        }

        public List<DynamicGUIType> LoadGuiTypesBySchema(string _schema)
        {
            return Typed(LoadCollection<DynamicGUIType>("SELECT * FROM tbDynamicGUIType WHERE schemaType = @p0 ORDER BY name", _schema));
        }

        public List<DynamicGUIType> LoadAllGuiTypes()
        {
            return Typed(LoadCollection<DynamicGUIType>("SELECT * FROM tbDynamicGUIType ORDER BY name"));
        }

        /// <summary>
        /// Builds a new List, so callers can add to or remove from the result without changing the
        /// collection that was loaded.
        /// </summary>
        private static List<DynamicGUIType> Typed(IList _list)
        {
            List<DynamicGUIType> result = new List<DynamicGUIType>();
            foreach (DynamicGUIType type in _list) result.Add(type);
            return result;
        }
    }
}
