/*
 * Coordinates multi-step operations on configuration items by delegating to other managers.
 * SaveRelation splits incoming custom attributes by their template's owner class, saves the item
 * with its own attributes, then creates a new user link carrying the relation attributes.
 * EnsureAttachmentHeaderExists gives an item a persisted attachment header, saving the header
 * before the item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service;
using CalsaVel.Support;
using log4net;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Default Implementation of IConfigurationItemWorkflowManager
    /// </summary>
    public class ConfigurationItemWorkflowManager : IConfigurationItemWorkflowManager
    {
        /// <summary>
        /// All four managers are injected through write-only properties and used without null
        /// checks.
        /// </summary>
        private IAttachmentHeaderManager attachmentHeaderManager;
        private IConfigurationItemManager configurationItemManager;
        private IUserConfigurationItemManager userConfigurationItemManager;
        private IUserManager userManager;

        public IAttachmentHeaderManager AttachmentHeaderManager
        {
            set { attachmentHeaderManager = value; }
        }

        public IConfigurationItemManager ConfigurationItemManager
        {
            set { configurationItemManager = value; }
        }

        public IUserConfigurationItemManager UserConfigurationItemManager
        {
            set { userConfigurationItemManager = value; }
        }

        public IUserManager UserManager
        {
            set { userManager = value; }
        }

        /// <summary>
        /// The Spring Transaction attribute marks the method for a managed transaction when it is
        /// called through a Spring proxy, so the item save and the relation save can commit or roll
        /// back together.
        /// </summary>
        [Transaction]
        /// <exception cref="CalsaVel.Service.InvalidOperatingTimeValueException" />
        /// <exception cref="CalsaVel.Support.ExceededUserAssignmentLimitException" />
        /// <exception cref="CalsaVel.Support.CustomAttributeValidationException" /> 
        public void SaveRelation(Int64 _configurationItemID, Int64 _userID, IList _customAttributes)
        {
            IList ciCustomAttributes = new ArrayList();
            IList ciRelationCustomAttributes = new ArrayList();

            // Attributes are routed by template owner class; any other owner class falls through
            // the switch and is dropped from both lists without error.
            foreach (CustomAttribute customAttribute in _customAttributes) {
                switch (customAttribute.CustomAttributeTemplate.ownerClass) {
                    case "ConfigurationItem" :
                        ciCustomAttributes.Add(customAttribute);
                        break;
                    case "UserConfigurationItem":
                        ciRelationCustomAttributes.Add(customAttribute);
                        break;
                }
            }
	
			ConfigurationItem configurationItem = configurationItemManager.GetConfigurationItemById(_configurationItemID);
			configurationItemManager.SaveConfigurationItemAndCustomAttributes(configurationItem, ciCustomAttributes);

			// A new UserConfigurationItem is always created, so calling this twice for the same
			// pair hands two relations to the relation manager.
			UserConfigurationItem userConfigurationItem = new UserConfigurationItem();
			userConfigurationItem.ConfigurationItem = configurationItem;
			userConfigurationItem.User = userManager.GetUserById(_userID);
			userConfigurationItemManager.Save(userConfigurationItem, ciRelationCustomAttributes);
        }

        /// <summary>
        /// Check whether this object has an assigned AttachmentHeader. If not, a new
        /// AttachmentHeader will be created, assigned and saved. 
        /// </summary>
        /// <exception cref="CustomAttributeValidationException"></exception>
        /// <param name="_configurationItem"></param>
        public void EnsureAttachmentHeaderExists(ConfigurationItem _configurationItem) {
            // A missing header is created in memory first, so the persistence check below always
            // has an object to inspect.
            if (_configurationItem.AttachmentHeader == null) {
                _configurationItem.AttachmentHeader = new AttachmentHeader();
            }

            // An already persistent header ends the call without saving anything, so repeated
            // calls on an item that has a header cost no writes.
            if (_configurationItem.AttachmentHeader.isPersistent()) {
                return;
            }

            // The header is saved before the item, so the item is stored with a header that is
            // already persistent.
            attachmentHeaderManager.Save(_configurationItem.AttachmentHeader);
            configurationItemManager.SaveConfigurationItem(_configurationItem);
        }
    }
}
