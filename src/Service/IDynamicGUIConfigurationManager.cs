using System.Collections.Generic;
using System.IO;
using System.Web.UI.WebControls;
using System.Xml;
using CalsaVel.Domain;
using CalsaVel.Support.Xml;

namespace CalsaVel.Service
{
	/// <summary>
	/// Contains the service contract for the DynamicGUIConfigurationManager
	/// </summary>
	public interface IDynamicGUIConfigurationManager
	{
		/// <summary>
		/// Loads the DynamicGUIConfiguration object from the database by the id specified
		/// </summary>
		/// <param name="_id"></param>
		/// <returns></returns>
		DynamicGUIConfiguration GetDynamicGuiConfigurationById(long _id);

		/// <summary>
		/// This method contains all the necessary logic needed to check the uploaded by the user xml file:
		/// -if the file can be loaded in an XmlDocument
		/// -if the XmlDocument contains a valid route to the xml schema
		/// -if the XmlDocument has a valid gui type with the loaded schema
		/// -then tries to validate it against the Schema
		/// </summary>
		/// <param name="_stream"></param>
		/// <param name="_document"></param>
		/// <returns></returns>
		string CheckXmlConfiguration(Stream _stream, XmlDocument _document);

		/// <summary>
		/// Saves a certain xml document to the database
		/// </summary>
		/// <param name="_document">The document to save</param>
		/// <param name="_guiType">The gui type of the document</param>
		/// <param name="_name">A name for the document</param>
		/// <param name="_description">An optional description</param>
		/// <param name="_mandator">The mandator for which the configuration should be saved</param>
		void SaveDynamicGuiConfiguration(XmlDocument _document, string _guiType, string _name, string _description, bool _mandator);

		/// <summary>
		/// Get a strongly type parsed configuration for the _guiType parameter passed
		/// </summary>
		/// <param name="_guiType">The configuration which should be used</param>
		/// <returns></returns>
		T GetParsedConfigurationByGuiType<T>(string _guiType) where T : DynamicConfigurationBaseObject;


		/// <summary>
		/// Gets all the DynamicGUIConfiguration objects from the database limited by the mandator of the current logged in user if any is set on the HttpContext
		/// </summary>
		/// <param name="_sortExpression"></param>
		/// <param name="_sortDirection"></param>
		/// <returns></returns>
		IList<DynamicGUIConfiguration> GetAllDynamicGuiConfigurations(string _sortExpression, SortDirection _sortDirection);
		/// <summary>
		/// Lists configurations whose gui type uses the given schema, sorted by expression and
		/// direction.
		/// </summary>
		IList<DynamicGUIConfiguration> GetDynamicGuiConfigurationForSchema(string _schema, string _expression, SortDirection _direction);

		/// <summary>
		/// Gets all the dynamic configurations for a certain dynamic gui type, optionally sorted
		/// </summary>
		/// <param name="_type"></param>
		/// <param name="_expression"></param>
		/// <param name="_direction"></param>
		/// <returns></returns>
		IList<DynamicGUIConfiguration> GetAllDynamicConfigurationForGuiType(DynamicGUIType _type, string _expression, SortDirection _direction);

		/// <summary>
		/// Deletes a dynamic gui configuration from the database and from the cache
		/// </summary>
		/// <param name="_configurationId"></param>
		void DeleteDynamicGuiConfiguration(long _configurationId);
		
		/// <summary>
		/// Rebuilds the cache for the dynamic gui configuration manager, called after any update to the configuration data
		/// </summary>
		void RebuildDynamicGuiConfigurationCache();

		/// <summary>
		/// Check if custom dynamic gui configuration exists
		/// </summary>
		/// <param name="_guiType"></param>
		/// <param name="_mandatorSpecific"></param>
		/// <returns></returns>
		bool CheckIfCustomDynamicGuiConfigurationExists(string _guiType, bool _mandatorSpecific);

		/// <summary>
		/// Delete custom dynamic gui configuration
		/// </summary>
		/// <param name="_guiType"></param>
		/// <param name="_mandatorSpecific"></param>
		void DeleteCustomDynamicGuiConfiguration(string _guiType, bool _mandatorSpecific);
	}
}
