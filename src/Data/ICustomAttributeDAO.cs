using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Loads, saves and deletes CustomAttribute values, which hold the data.
	/// CustomAttributeTemplates only describe their type. Values hang off a CustomAttributeHeader
	/// and are matched to their owning objects through the header ids and an owner class string.
	/// </summary>
	public interface ICustomAttributeDAO
	{
        #region Get Methods
        /// <summary>
        /// Returns the value stored under the given header for the given template, that is, one
        /// attribute of one owner object.
        /// </summary>
        CustomAttribute GetCustomAttribute(CustomAttributeHeader _customAttributeHeader, CustomAttributeTemplate _customAttributeTemplate);
        /// <summary>
        /// Provided to load a customAttribute by its PK-Id.
        /// </summary>
        /// <param name="_customAttributeId"></param>
        /// <returns></returns>
        CustomAttribute LoadCustomAttributeById(long _customAttributeId);
        /// <summary>
        /// Loads a List of CustomAttribute by a CustomAttributeHeader
        /// </summary>
        /// <param name="_customAttributeHeader"></param>
        /// <returns></returns>
        List<CustomAttribute> LoadCustomAttributesByCustomAttributeHeader(CustomAttributeHeader _customAttributeHeader);
        /// <summary>
        /// Loads a Collection of CustomAttributes by their CustomAttributeHeaderId
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        IList LoadCustomAttributesByCustomAttributeHeaderId(long _id);
        /// <summary>
        /// Loads a Collection of CustomAttributes by their CustomAttributeHeaderIDs
        /// </summary>
        /// <param name="_customAttributeHeaderIDs"></param>
        /// <returns></returns>
        DataTable LoadCustomAttributesByCustomAttributeHeaderIDs(IList _customAttributeHeaderIDs);
        /// <summary>
        /// This method is used for displaying all customAttributes assigned to some objects. The objects relationship must be one to many.
        /// CustomAttributeGroup 1 <---------> * CustomAttributes
        /// </summary>
        /// <param name="_customAttributeHeaderIDs"></param>
        /// <param name="_ownerClass"></param>
        /// <param name="_mandator">(if not null, restricts result to given mandator and CustomAttributeTemplate has tbFirsAnswerMandatorId == null)</param>
        /// <param name="_includeHidden"></param>
        /// <param name="_includeOnlyVisibleInPool"></param>
        /// <returns></returns>
        DataTable LoadCustomAttributes(IList _customAttributeHeaderIDs, string _ownerClass, Mandator _mandator, bool _includeHidden, bool _includeOnlyVisibleInPool);
        /// <summary>
        /// This method is used for displaying all customAttributes assigned to some objects. The objects relationship must be one to many.
        /// CustomAttributeGroup 1 <---------> * CustomAttributes
        /// </summary>
        /// <param name="_customAttributeHeaderIDs"></param>
        /// <param name="_ownerClass"></param>
        /// <param name="_mandator">(if not null, restricts result to given mandator and CustomAttributeTemplate has tbFirsAnswerMandatorId == null)</param>
        /// <param name="_includeHidden"></param>
        /// <returns></returns>
        DataTable LoadCustomAttributes(IList _customAttributeHeaderIDs, string _ownerClass, Mandator _mandator, bool _includeHidden);
        /// <summary>
        /// Used to get the TBC_SUPPORT_CASE_CI_CUST_ATTR_TEMPLATE_ID and the TBO_CUSTOM_ATTRIBUTE_VALUE
        /// of all CustomAttrinutes of the CIs and support cases.
        /// </summary>
        /// <param name="_caseIDs"></param>
        /// <returns></returns>
        DataTable LoadSupportCaseConfigurationItemCustomAttributesByCaseIDs(IList _caseIDs);
        /// <summary>
        /// Gets the CAV of a specific CI for the given CAT.
        /// </summary>
        /// <param name="_ciID"></param>
        /// <param name="_boCustomAttributeTemplateID"></param>
        /// <returns></returns>
        CustomAttribute LoadConfigurationItemCustomAttributeByTemplateAndID(long _ciID, string _boCustomAttributeTemplateID);
        #endregion

        #region Save Methods

        /// <summary>
        /// Saves a CustomAttribute
        /// </summary>
        /// <param name="_currentCustomAttribute"></param>
        void SaveCustomAttribute(CustomAttribute _currentCustomAttribute);

        #endregion

        /// <summary>
        /// Deletes a List of CustomAttributes

        /// </summary>
        /// <param name="_customAttributes"></param>
        void DeleteCustomAttributes(IList _customAttributes);

        #region Reporting
        /// <summary>
        /// Loads a Datatable with all reported custom attributes values.
        /// </summary>
        /// <param name="_filterParams"></param>
        /// <returns></returns>
        DataTable LoadCustomAttributeValuesBySearchParams(IList _filterParams);
        #endregion

	}
}
