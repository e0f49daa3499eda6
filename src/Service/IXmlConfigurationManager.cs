using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// This interface provides the methods to read inforamtions about configurations.
	/// </summary>
	public interface IXmlConfigurationManager
	{
        /// <summary>
        /// This method retrives the <see cref="XmlConfiguration"/> with the given id.
        /// </summary>
        /// <param name="_id">database id, as long.</param>
        /// <returns> instance of <see cref="XmlConfiguration"/></returns>
        XmlConfiguration GetXmlConfigurationById(long _id);

        /// <summary>
        /// Saves the XmlConfiguration.
        /// </summary>
        void SaveXmlConfiguration(XmlConfiguration _configuration);

        /// <summary>
        /// This method returns all xmlConfigurations in a sorted 
        /// data table.
        /// </summary>
        /// <param name="_area">
        /// The area in which you want to get the xml configurations.
        /// </param>
        /// <param name="_type">
        /// Can be used to specify the type of xml configurations 
        /// you want to get.
        /// </param>
        /// <param name="_sortExpression">
        /// The colum name on which you want to sort.
        /// </param>
        /// <param name="_sortDirection">
        /// The sort direction.
        /// </param>
        /// <returns>
        /// A data table containing all xmlConfigurations
        /// </returns>
        DataTable GetXmlConfigurations(string _area, XmlConfigurationType _type, string _sortExpression, SortDirection _sortDirection);

        /// <summary>
        /// Gets xml configurations as data table for a gui elements.
        /// </summary>
        DataTable GetXmlConfigurationByIdAndWrapIntoDataTable(long _id);

        /// <summary>
        /// Retrieves a list of <see cref="XmlConfiguration"/> specified by a type definition.
        /// </summary>
        /// <param name="_type">Type of the <see cref="XmlConfiguration"/>, e.g. Queue or Escalation.</param>
        /// <returns>A list of <see cref="XmlConfiguration"/> or an empty list, if no entry was found.</returns>
        IList<XmlConfiguration> GetXmlConfigurationByType(string _type);

	    /// <summary>
        /// This method deletes an XmlConfiguration with the given id.
        /// </summary>
        /// <param name="_configID">As <see cref="System.Int64">long</see></param>
        void DeleteById(long _configID);

	    /// <summary>
        /// Retrieves the newest(ModificationDate) configuration associated with a certain type.
        /// </summary>
        /// <param name="_configType">XmlConfigurationType as identical string</param>
        /// <returns> instance of <see cref="XmlConfiguration"/> or null</returns>
        XmlConfiguration GetCorrectXmlConfigurationByType(string _configType);

        /// <summary>
        /// This method validates a configuration file.
        /// </summary>
        /// <remarks>
        /// Check if the provided document is a valid Calsavel configuration file.
        /// </remarks>
        /// <param name="_fileContent">
        /// File content as stream, which should be parsed.
        /// </param>
        /// <param name="_document">
        /// A XmlDocument is also needed for validation.
        /// </param>
        /// <returns>
        /// The version of the saved configuration.
        /// </returns>
        string ValidateConfiguration(Stream _fileContent, XmlDocument _document);

	    /// <summary>
        /// This method checks if a configuration already exists - the existing ones 
        /// will be used for comparison.
        /// </summary>
        /// <remarks>
        /// If exits, it will be replaced.
        /// </remarks>
        /// <param name="_configuration">
        /// <see cref="XmlConfiguration"/> which should be checked
        /// </param>
        /// <returns>True is already exists, false otherwise.</returns>
        bool CheckIfConfigurationAlreadyExists(XmlConfiguration _configuration);

	    /// <summary>
	    /// Overwrites the stored configuration of the same kind; call after
	    /// CheckIfConfigurationAlreadyExists returned true.
	    /// </summary>
	    void UpdateExistingConfiguration(XmlConfiguration _configuration);
	}
}
