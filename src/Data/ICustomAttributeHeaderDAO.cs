using System.Collections;
using CalsaVel.Domain;
namespace CalsaVel.Data
{
	/// <summary>
	/// Custom Attributes are managed via their headers.
    /// </summary>
    public interface ICustomAttributeHeaderDAO
    {
        #region Get Methods
        /// <summary>
        /// Loads one CustomAttributeHeader by a given id
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        CustomAttributeHeader LoadCustomAttributeHeaderByID(long _id);
        #endregion

        #region Save Methods
        /// <summary>
        /// Saves a CustomAttributeHeader
        /// </summary>
        /// <param name="_customAttributeHeader"></param>
        void SaveCustomAttributeHeader(CustomAttributeHeader _customAttributeHeader);
        #endregion

        #region Delete Methods
        /// <summary>
        /// Deletes all of the CustomAttributeHeaders with the given ids.
        /// </summary>
        /// <param name="_idList"></param>
        void DeleteCustomAttributeHeaders(IList _idList);
        #endregion

        #region Case Configuration Item Specific Getters Setters
        /// <summary>
        /// Gets all CustomAttributeHeaders for SupportCaseConfigurationItems
        /// </summary>
        /// <param name="_idList"></param>
        /// <returns></returns>
        IList GetCustomAttributeHeadersForSupportCaseConfigurationItems(IList _idList);
        #endregion

        /// <summary>
        /// Gets all CustomAttributeHeaders for User's Configuration Items
        /// </summary>
        /// <param name="_idList"></param>
        /// <returns></returns>
        IList GetCustomAttributeHeadersForUserConfigurationItems(IList _idList);
	}
}
