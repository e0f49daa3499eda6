using CalsaVel.Domain;


namespace CalsaVel.Data
{
	/// <summary>
	/// Access methods for the XmlConfigurationType class
	/// </summary>
	public interface IXmlConfigurationTypeDAO
	{
		/// <summary>
		/// Loads a XmlConfigurationType by it's id
		/// </summary>
		XmlConfigurationType LoadXmlConfigurationTypeById(long _id);

        /// <summary>
        /// Saves the XmlConfigurationType
        /// </summary>
        void SaveXmlConfigurationType(XmlConfigurationType _configurationType);

		/// <summary>
		/// Loads all xml configuration types for an area type
		/// </summary>
		System.Collections.Generic.IList<XmlConfigurationType> LoadXmlConfigurationTypesByArea(string _areaType);

		/// <summary>
		/// Loads a xml configuration with matching areatype
		/// This function is used to load the standard for an area, e.g. on providing the areatype for the incident area, one would receive the configuration type that belongs to the incidents
		/// </summary>
		XmlConfigurationType LoadXmlConfigurationTypeByAreaType(string _areaType);
	}
}
