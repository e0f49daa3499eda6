/*
 * Looks up dynamic GUI types through an injected DAO; its only logic of its own is checking a
 * schema name before a schema query.
 */
using System;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    public class DynamicGUITypeManager : IDynamicGUITypeManager
    {

        #region Properties

        public IDynamicGUITypeDAO DynamicGUITypeDAO
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods 

        public DynamicGUIType GetGuiTypeByType( string _type )
        {
            return DynamicGUITypeDAO.LoadGUITypeByType( _type );
        }

        public List<DynamicGUIType> GetGuiTypesBySchema( string _schema )
        {
            // A schema that DynamicGuiSchemaTypes rejects throws an ArgumentException naming the
            // "_schema" parameter, and the DAO is never queried.
            if ( !DynamicGuiSchemaTypes.IsSchemaType( _schema ) )
            {
                throw new ArgumentException( "'" + _schema + "' is not a valid schema type! ", "_schema" );
            }

            return DynamicGUITypeDAO.LoadGuiTypesBySchema( _schema );
        }

        public List<DynamicGUIType> GetAllGuiTypes()
        {
            return DynamicGUITypeDAO.LoadAllGuiTypes();
        }

        #endregion Methods

    }
}
