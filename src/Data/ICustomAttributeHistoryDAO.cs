using System.Collections;
using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// Provides ways to handle the History of the CustomAttributes
	/// </summary>
	public interface ICustomAttributeHistoryDAO
	{
        #region Get Methods
        /// <summary>
        /// Loads all the CustomAttributeHistoryEntries for a particular SupportCase or Problem.
        /// </summary>
        /// <param name="_relatedObjectId"></param>
		/// <param name="_ownerClass"></param>
        /// <returns></returns>
        DataTable LoadCustomAttributeHistoryEntriesForRelatedObject(long _relatedObjectId, string _ownerClass);
        /// <summary>
        /// Loads all CustomAttributehistoryEntries with a certain Template ID
        /// </summary>
        /// <param name="_relatedObjectId"></param>
        /// <param name="_customAttributeTemplateId"></param>
		/// <param name="_ownerClass"></param>
        /// <returns></returns>
        IList LoadCustomAttributeHistoryEntriesForRelatedObjectTemplateId(long _relatedObjectId, string _ownerClass, long _customAttributeTemplateId);
        /// <summary>
        /// This method loads all CustomAttributeHistoryEntries by OwnerClass and Template ID
        /// </summary>
        /// <param name="_ownerClass"></param>
        /// <param name="_customAttributeTemplateId"></param>
        /// <param name="_changeDate"></param>
        /// <returns></returns>
        IList LoadCustomAttributeHistoryEntriesByOwnerClassTemplateId(string _ownerClass, long _customAttributeTemplateId, System.DateTime _changeDate);
        #endregion

        #region Save Methods
        /// <summary>
        /// Saves a given ChangeTemplateHistoryEntry to the database
        /// </summary>
        /// <param name="_customAttributeHistoryEntry"></param>
        void Save(CustomAttributeHistoryEntry _customAttributeHistoryEntry);
        #endregion
	}
}
