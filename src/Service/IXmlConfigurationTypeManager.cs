using System;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Manager for the <see cref="XmlConfigurationType">XmlConfigurationType</see>
    /// </summary>
    public interface IXmlConfigurationTypeManager
    {
        /// <summary>
        /// This method retrieves the <see cref="XmlConfigurationType"/> with the given id.
        /// </summary>
        /// <param name="_id">database id, as long.</param>
        /// <returns> instance of <see cref="XmlConfigurationType"/></returns>
        XmlConfigurationType GetXmlConfigurationById(long _id);

        /// <summary>
        /// Saves the XmlConfigurationType.
        /// </summary>
        void SaveXmlConfiguration(XmlConfigurationType _xmlConfigurationType);

        /// <summary>
        /// Retrieves all <see cref="XmlConfigurationType"/> objects assigned to the specified area.
        /// </summary>
        /// <param name="_area">
        /// Area value, as <see cref="String"/>.
        /// </param>
        /// <returns>A <see cref="List{T}"></see> of <see cref="XmlConfigurationType"/>.</returns>
        IList<XmlConfigurationType> GetXmlConfigurationTypesByArea(String _area);

        /// <summary>
        /// Get xml config by area type id
        /// </summary>
        /// <param name="_areaId"></param>
        XmlConfigurationType GetXmlConfigurationByAreaType(string _areaId);
    }
}
