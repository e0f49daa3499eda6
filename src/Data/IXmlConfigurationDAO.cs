using CalsaVel.Domain;

using System.Data;

namespace CalsaVel.Data
{
	/// <summary>
	/// Access methods for the XmlConfiguration class
	/// </summary>
	public interface IXmlConfigurationDAO
	{
		/// <summary>
		/// Loads a XmlConfiguration by Id
		/// </summary>
		XmlConfiguration LoadXmlConfigurationById(long _id);

		/// <summary>
		/// Saves the XmlConfiguration
		/// </summary>
		/// <param name="_configuration"></param>
		void SaveXmlConfiguration(XmlConfiguration _configuration);

		/// <summary>
		/// Loads all xml configurations
		/// </summary>
		DataTable LoadXmlConfigurations(string _area, XmlConfigurationType _type, Mandator _mandator, bool _hasMandatorRole, string _sortExpression, string _sortDirection);

		/// <summary>
		/// Loads an xmlconfiguration by id and wraps result into datatable
		/// </summary>
		DataTable LoadByIdAndWrapIntoDataTable(long _id);

		/// <summary>
		/// Loads a list of all xml configurations for the given type
		/// </summary>
		System.Collections.Generic.IList<XmlConfiguration> LoadXmlConfigurationByType(string _type, Mandator _mandator, bool _hasMandatorRole);
	
		/// <summary>
		/// Deletes the XmlConfiguration
		/// </summary>
		/// <param name="_configID"></param>
		void DeleteById(long _configID);

		/// <summary>
		/// Checks if there is already a configuration for the given type and mandator
		/// </summary>
		/// <param name="_configuration">XmlConfiguration</param>
		/// <returns>True if it already exists</returns>
		bool CheckIfConfigurationAlreadyExists(XmlConfiguration _configuration);

		/// <summary>
		/// Loads the xml configuration tied to the given type and mandator
		/// Returns null if there is no configuration defined for this type and mandator
		/// </summary>
		XmlConfiguration LoadXmlConfigurationByTypeAndMandator(XmlConfigurationType _type, Mandator _mandator);
	}
}
