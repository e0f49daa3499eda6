using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// A contract for access to DynamicGUIConfigurations
	/// </summary>
	public interface IDynamicGUIConfigurationDAO
	{
        /// <summary>
		/// Finds a dynamic GUI configuration object, identified by its interal CustomConfiguration.Id
		/// </summary>
		/// <param name="_id">Identifier of the guiConfiguration object.</param>
		/// <returns>corresponding DynamicGUIConfiguration, non-existent values will be set null.</returns>
        DynamicGUIConfiguration LoadDynamicGuiConfigurationById(long _id);
        /// <summary>
        /// Deletes a DynamicGUi configuration by its PK-Id
        /// </summary>
        /// <param name="_id"></param>
        void DeleteDynamicGuiConfigurationById(long _id);
        /// <summary>
        /// Returns either the system configuration for 
        /// the given type, if there is no custom configuration or
        /// the custom configuration if there is one.
        /// </summary>
        /// <param name="_type">Yields the system configuration or the custom configurations for the given type, depending on which one exists.</param>
        /// <param name="_mandator">In the system configuration this must be null as the system configuration should not depend on the mandator. In the 
        /// custom configuration this must not be null, because the custom configuration depends on the mandator.</param>
        /// <param name="_onlyInternal">Restricts the result to only internal yields. This also filters out the customization ymls since they are always external yields.</param>
        /// <returns></returns>
        /// <returns></returns>
		IList<DynamicGUIConfiguration> LoadDynamicGuiConfigurationForGuiType ( string _type, Mandator _mandator, bool _onlyInternal );
		/// <summary>
		/// Enables you to save the input of a DynamicGUIConfigurating to the database (INSERT AND UPDATE).
		/// Has to be a new or existing configuration, does not accept NULL values.
		/// </summary>
		/// <param name="_dynamicGuiConfiguration">non-NULL DynamicGUIConfiguration that contains the information that is to be inserted or updated</param>
		void SaveGuiConfiguration ( DynamicGUIConfiguration _dynamicGuiConfiguration );
        /// <summary>
        /// Loads all GUIConfigurations
        /// </summary>
        /// <returns></returns>
		IList<DynamicGUIConfiguration> LoadAllDynamicGuiConfigurations ();
		/// <summary>
		/// Loads all the DynamicGUIConfigurations contained in the Database.
		/// </summary>
		/// <returns>all DynamicGUIConfiguration for all mandators</returns>
        IList<DynamicGUIConfiguration> LoadAllDynamicGuiConfigurations(Mandator _mandator);
		/// <summary>
		/// Gets all the entrys for a particular schema
		/// assigned to a given mandator and the system configuration GUI templates (where Mandator == null)
		/// </summary>
		/// <param name="_schema">Identifies the set of configurations.</param>
		/// <param name="_mandator">Identifies the Mandator these configurations are supposed to be for</param>
		/// <returns></returns>
		IList<DynamicGUIConfiguration> LoadDynamicGuiConfigurationsForSchema ( string _schema, Mandator _mandator );
		/// <summary>
		/// Gets all the entrys for a particular type.
		/// </summary>
		/// <param name="_type">Identifies the set of configurations.</param>
		/// <param name="_mandator">Identifies the Mandator these configurations are supposed to be for</param>
		/// <returns></returns>
		IList<DynamicGUIConfiguration> LoadAllDynamicGuiConfigurationsForGuiType ( DynamicGUIType _type, Mandator _mandator );
        /// <summary>
        /// Checks if there is a defined Gui Configuration for this type.
        /// </summary>
        /// <param name="_guiType"></param>
        /// <param name="_mandator"></param>
        /// <returns></returns>
        bool CheckIfCustomDynamicGuiConfigurationExists(string _guiType, Mandator _mandator);
        /// <summary>
        /// <sadly>deletes an already defined dynamic gui configuration...</sadly>
        /// </summary>
        /// <param name="_guiType"></param>
        /// <param name="_mandator"></param>
        void DeleteCustomDynamicGuiConfiguration(string _guiType, Mandator _mandator);
	}
}
