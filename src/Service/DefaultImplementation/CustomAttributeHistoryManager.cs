/*
 * Writes and reads change history for custom attribute values. Reads pass straight through to the
 * history DAO. A change entry is built with the template id, its description in the default
 * locale, the new value, the related object, a UTC timestamp and the current user, then saved
 * through the DAO.
 */
using System;
using System.Collections;
using System.Data;
using log4net;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Default Implementation of ICustomAttributeHistoryManager
    /// </summary>
    public class CustomAttributeHistoryManager : ICustomAttributeHistoryManager
    {

        /// <summary>
        /// All four dependencies are set through write-only properties and used without null
        /// checks.
        /// </summary>
        protected ICustomAttributeHistoryDAO customAttributeHistoryDAO;
        private IUserContextManager userContextManager;
        private ICustomAttributeTemplateDAO customAttributeTemplateDAO;
        private IGlobalSettings globalSettings;

        public ICustomAttributeHistoryDAO CustomAttributeHistoryDAO
        {
            set { customAttributeHistoryDAO = value; }
        }
        public IUserContextManager UserContextManager
        {
            set { userContextManager = value; }
        }
        public ICustomAttributeTemplateDAO CustomAttributeTemplateDAO
        {
            set { this.customAttributeTemplateDAO = value; }
        }
        public IGlobalSettings GlobalSettings
        {
            set { this.globalSettings = value; }
        }
        
        #region ICustomAttributeHistoryManager Members


        public DataTable GetCustomAttributeHistoryEntriesForRelatedObject(long _relatedObjectId, string _ownerClass) {
            return customAttributeHistoryDAO.LoadCustomAttributeHistoryEntriesForRelatedObject(_relatedObjectId, _ownerClass);
        }

        public IList GetCustomAttributeHistoryEntriesForRelatedObjectTemplateId(long _relatedObjectId, string _ownerClass, long _customAttributeTemplateId) {
            return customAttributeHistoryDAO.LoadCustomAttributeHistoryEntriesForRelatedObjectTemplateId(_relatedObjectId, _ownerClass, _customAttributeTemplateId);
        }

        
        public IList GetCustomAttributeHistoryEntriesByOwnerClassTemplateId( string _ownerClass, long _customAttributeTemplateId, DateTime _changeDate) {
            return customAttributeHistoryDAO.LoadCustomAttributeHistoryEntriesByOwnerClassTemplateId(_ownerClass, _customAttributeTemplateId, _changeDate);
        }


        public void CreateHistoryEntryOnCustomAttributeChanged(CustomAttribute _customAttribute, long _relatedObjectId)
        {
            CustomAttributeHistoryEntry customAttributeHistory = new CustomAttributeHistoryEntry();
            // The template id is the change text, while the localized description taken below
            // serves only as a fallback.
            customAttributeHistory.ChangeText = _customAttribute.CustomAttributeTemplate.Id.ToString();
			string tempDescription;
			try
			{
				// Any failure loading the description, including a missing description record,
				// leaves the fallback empty instead of stopping the history write.
				tempDescription = customAttributeTemplateDAO.LoadCustomAttributeTemplateDescription(_customAttribute.CustomAttributeTemplate, globalSettings.defaultLocale).description;
			}
			catch (Exception)
			{
				tempDescription = string.Empty;
			}
			customAttributeHistory.ChangeTextFallback = tempDescription;
            customAttributeHistory.ChangeTextValue = _customAttribute.Value;
            // Convert.ToInt32 throws OverflowException for ids outside the Int32 range, so such an
            // object gets no history entry.
            customAttributeHistory.RelatedObjectId = Convert.ToInt32(_relatedObjectId);
            customAttributeHistory.OwnerClass = _customAttribute.CustomAttributeTemplate.ownerClass;
            customAttributeHistory.Field = "CustomAttribute.Value.Changed";
            customAttributeHistory.DateCreated = DateTime.UtcNow;
            // The current user is read with no fallback, so an exception from the user context
            // propagates and nothing is saved.
            customAttributeHistory.User = userContextManager.CurrentUser;

            customAttributeHistoryDAO.Save(customAttributeHistory);
        }
        #endregion
    }
}
