/*
 * Records audit entries for configuration items. Every public creation method builds a
 * ConfigurationItemHistoryEntry through the virtual
 * CreateConfigurationItemHistoryEntryFromConfigurationItem factory, sets a field key and optional
 * change texts, then stores it through the history DAO. The factory stamps each entry with the
 * item, a UTC creation time, the acting user and, when the logged-in identity differs from the
 * acting one, the original user as substitute. Some methods save through
 * SaveConfigurationItemHistoryEntry, which defaults an empty fallback text to the change text,
 * while others call the DAO directly and skip that default. Reading history is a straight DAO call
 * returning a DataTable.
 */
using System;
using System.Data;
using log4net;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Default Implementation of IConfigurationItemHistoryManager
    /// </summary>
    public class ConfigurationItemHistoryManager : IConfigurationItemHistoryManager
    {
        /// <summary>
        /// Both collaborators are set through the write-only properties below and must be set
        /// before any method runs, since every method dereferences them without a null check; they
        /// are protected so subclasses can reach them.
        /// </summary>
        protected IConfigurationItemHistoryDAO configurationItemHistoryDAO;
        protected IUserContextManager userContextManager;

		public IConfigurationItemHistoryDAO ConfigurationItemHistoryDAO
		{
			set { configurationItemHistoryDAO = value; }
		}

		public IUserContextManager UserContextManager
		{
			set { userContextManager = value; }
		}
        #region IConfigurationItemHistoryManager Members

        /// <summary>
        /// Returns the DAO's DataTable unchanged; no user lookup happens here, so reading history
        /// works without a user context.
        /// </summary>
        public DataTable GetConfigurationItemHistoryEntriesForCI(long _ciID )
        {
            return configurationItemHistoryDAO.LoadConfigurationItemHistoryEntriesForCI(_ciID) ;
        }

        /// <summary>
        /// Mutates the passed entry before saving: an empty or null changeTextFallback is replaced
        /// by changeText, so an entry with changeText "12" and no fallback is stored with fallback
        /// "12"; a non-empty fallback is left alone.
        /// </summary>
        public void SaveConfigurationItemHistoryEntry(ConfigurationItemHistoryEntry _configurationItemHistoryEntry) {
            if (string.IsNullOrEmpty(_configurationItemHistoryEntry.changeTextFallback)) {
                _configurationItemHistoryEntry.changeTextFallback = _configurationItemHistoryEntry.changeText;
            }
            this.configurationItemHistoryDAO.Save(_configurationItemHistoryEntry);
        }

        /// <summary>
        /// Builds the shared base for both SLA position events: changeText holds the position id,
        /// and the fallback joins SLA and position as "(id) name / (id) name", e.g. SLA 3 named N
        /// with position 12 named P gives "(3) N / (12) P". No fallback user is passed, so a
        /// missing user context throws.
        /// </summary>
        ConfigurationItemHistoryEntry CreateCiHistoryEntryFromSlaPositionCi(ServiceLevelAgreementPositionConfigurationItem _slaPositionConfigurationItem) {
            ConfigurationItemHistoryEntry entry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_slaPositionConfigurationItem.ConfigurationItem);
            ServiceLevelAgreementPosition position = _slaPositionConfigurationItem.ServiceLevelAgreementPosition;
            ServiceLevelAgreement sla = position.ServiceLevelAgreement;
            entry.changeText = position.Id.ToString();
            entry.changeTextFallback = string.Format("({0}) {1} / ({2}) {3}", sla.Id, sla.Name, position.Id, position.PositionName);

            return entry;
        }

        /// <summary>
        /// Convenience overload with no fallback user, used by every creation method except task
        /// completion, so a UserNotFoundException from the user context reaches the caller.
        /// </summary>
        protected ConfigurationItemHistoryEntry CreateConfigurationItemHistoryEntryFromConfigurationItem(ConfigurationItem _configurationItem) {
            return CreateConfigurationItemHistoryEntryFromConfigurationItem(_configurationItem, null);
        }

        /// <summary>
        /// Virtual and reached by every creation path in this class, so an override changes all
        /// entries built here. Both users are read before anything is assigned, so if either read
        /// throws, neither user nor substitute is set before the catch runs.
        /// </summary>
        protected virtual ConfigurationItemHistoryEntry CreateConfigurationItemHistoryEntryFromConfigurationItem( ConfigurationItem _configurationItem, User _fallbackUser ) {
            ConfigurationItemHistoryEntry configurationItemHistoryEntry = new ConfigurationItemHistoryEntry();
            try {
                User originalUser = userContextManager.OriginalUser;
                User currentUser = userContextManager.CurrentUser;
                if (currentUser != null) {
                    configurationItemHistoryEntry.user = currentUser;
                }
                // A substitute is recorded only when both users exist and their ids differ, e.g.
                // original id 5 and current id 7 give user 7 with substitute 5, while equal ids
                // leave substituteUser unset.
                if (originalUser != null && currentUser != null && originalUser.Id != currentUser.Id) {
                    configurationItemHistoryEntry.substituteUser = originalUser;
                }
            } catch (UserNotFoundException) {
                // The fallback user replaces a missing user context only when one was passed;
                // otherwise the original exception is rethrown with its stack intact. On the
                // fallback path substituteUser is never set.
                if (_fallbackUser != null) {
                    configurationItemHistoryEntry.user = _fallbackUser;
                } else {
                    throw;
                }
            }
            
            configurationItemHistoryEntry.configurationItem = _configurationItem;
            // Timestamps are taken in UTC at build time, not at save time.
            configurationItemHistoryEntry.dateCreated = DateTime.UtcNow;

            return configurationItemHistoryEntry;
        }


        /// <exception cref="NoUserLoggedInException" />
        public virtual void CreateHistoryEntryOnConfigurationItemCreated(ConfigurationItem _configurationItem)
        {
            // Saved directly through the DAO, so no change text or fallback is set for this event.
            ConfigurationItemHistoryEntry configurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_configurationItem);
            configurationItemHistoryEntry.field = "ConfigurationItemHistory.Created";
            configurationItemHistoryDAO.Save(configurationItemHistoryEntry);
        }


        /// <exception cref="NoUserLoggedInException" />
        public void CreateHistoryEntryOnConfigurationItemSaved(ConfigurationItem _configurationItem)
        {
            // Like the creation event, this entry carries only the field key and bypasses the
            // fallback defaulting.
            ConfigurationItemHistoryEntry configurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_configurationItem);
            configurationItemHistoryEntry.field = "ConfigurationItemHistory.Saved";
            configurationItemHistoryDAO.Save(configurationItemHistoryEntry);
        }

        /// <summary>
        /// Writes two mirrored entries, one on each item: the parent gets ParentOf with the child's
        /// boConfigurationItemId as change text and its numeric Id as fallback, the child gets
        /// ChildOf with the parent's values. Each entry does its own user lookup, and the parent
        /// entry is saved before the child entry is built.
        /// </summary>
        public void CreateHistoryEntryOnConfigurationItemsRelated(ConfigurationItem _parentCI, ConfigurationItem _childCI) {
            ConfigurationItemHistoryEntry parentCIconfigurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_parentCI);
            parentCIconfigurationItemHistoryEntry.field = "ConfigurationItemHistory.ParentOf";
            parentCIconfigurationItemHistoryEntry.changeText = _childCI.boConfigurationItemId;
            parentCIconfigurationItemHistoryEntry.changeTextFallback = _childCI.Id.ToString();
            configurationItemHistoryDAO.Save(parentCIconfigurationItemHistoryEntry);

            ConfigurationItemHistoryEntry childCIconfigurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_childCI);
            childCIconfigurationItemHistoryEntry.field = "ConfigurationItemHistory.ChildOf";
            childCIconfigurationItemHistoryEntry.changeText = _parentCI.boConfigurationItemId;
            childCIconfigurationItemHistoryEntry.changeTextFallback = _parentCI.Id.ToString();
            configurationItemHistoryDAO.Save(childCIconfigurationItemHistoryEntry);
        }

        public void CreateHistoryEntryOnTaskCompletion(Task _task)
        {
            // The task's user is passed as fallback, so completion is still recorded when no user
            // is logged in; the entry is linked to the task and carries no change text.
            ConfigurationItemHistoryEntry configurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_task.configurationItem, _task.user);
            configurationItemHistoryEntry.task = _task;
            configurationItemHistoryEntry.field = "ConfigurationItemHistory.Task.Complete";
            configurationItemHistoryDAO.Save(configurationItemHistoryEntry);
        }

        /// <exception cref="NoUserLoggedInException" />
        public virtual void CreateConfigurationItemHistoryEntryOnUserAssigned(UserConfigurationItem _userConfigurationItem)
        {
            // The entry and its user lookup are built before the assignment is inspected, so a
            // missing user context throws before the null check on user and company.
            ConfigurationItemHistoryEntry configurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_userConfigurationItem.ConfigurationItem);
            // A user takes precedence over a company when both are set. The change text is the
            // user id, and the fallback is the last name with the company name in brackets when
            // the user has one, e.g. last name L and company C give "L (C)".
            if (_userConfigurationItem.User != null) {
                configurationItemHistoryEntry.field = "ConfigurationItemHistory.Assigned";
                configurationItemHistoryEntry.changeText = Convert.ToString(_userConfigurationItem.User.Id);
                configurationItemHistoryEntry.changeTextFallback = _userConfigurationItem.User.lastName;
                if (_userConfigurationItem.User.company != null) {
                    configurationItemHistoryEntry.changeTextFallback += " (" + _userConfigurationItem.User.company.CompanyName + ")";
                }
            } else if (_userConfigurationItem.Company != null) {
                // Company assignment uses a separate field key, the company id as change text and
                // the company name as fallback.
                configurationItemHistoryEntry.field = "ConfigurationItemHistory.Company.Assigned";
                configurationItemHistoryEntry.changeText = Convert.ToString(_userConfigurationItem.Company.Id);
                configurationItemHistoryEntry.changeTextFallback = _userConfigurationItem.Company.CompanyName;
            } else {
                throw new ArgumentException("company and user must not be null at the same time! ");
            }
            // Goes through SaveConfigurationItemHistoryEntry; since the fallback was already set
            // above, the defaulting only applies when the name was null or empty, in which case
            // the id text is used.
            SaveConfigurationItemHistoryEntry(configurationItemHistoryEntry);
        }

        /// <exception cref="NoUserLoggedInException" />
        public void CreateConfigurationItemHistoryEntryOnUserUnAssigned(UserConfigurationItem _userConfigurationItem)
        {
            // Mirrors the assignment method with UnAssigned keys; the same precedence of user over
            // company and the same argument check apply.
            ConfigurationItemHistoryEntry configurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_userConfigurationItem.ConfigurationItem);
            if (_userConfigurationItem.User != null) {
                configurationItemHistoryEntry.field = "ConfigurationItemHistory.UnAssigned";
                configurationItemHistoryEntry.changeText = Convert.ToString(_userConfigurationItem.User.Id);
                configurationItemHistoryEntry.changeTextFallback = _userConfigurationItem.User.lastName;
                if (_userConfigurationItem.User.company != null) {
                    configurationItemHistoryEntry.changeTextFallback += " (" + _userConfigurationItem.User.company.CompanyName + ")";
                }
            } else if (_userConfigurationItem.Company != null) {
                configurationItemHistoryEntry.field = "ConfigurationItemHistory.Company.UnAssigned";
                configurationItemHistoryEntry.changeText = Convert.ToString(_userConfigurationItem.Company.Id);
                configurationItemHistoryEntry.changeTextFallback = _userConfigurationItem.Company.CompanyName;
            } else {
                throw new ArgumentException("company and user must not be null at the same time! ");
            }
            SaveConfigurationItemHistoryEntry(configurationItemHistoryEntry);
        }

        public void CreateConfigurationItemHistoryEntryOnServiceCallCreated(
            ConfigurationItem _configurationItem, ServiceCall _serviceCall ) {
            ConfigurationItemHistoryEntry configurationItemHistoryEntry =
                CreateConfigurationItemHistoryEntryFromConfigurationItem(_configurationItem);
            configurationItemHistoryEntry.field = "ConfigurationItemHistory.ServiceCall.Created";
            // The change text is the name of the task's status at creation time, and with no
            // fallback set the save step copies that name into the fallback.
            configurationItemHistoryEntry.changeText = CalsaVel.Domain.TaskStatus.getName(_serviceCall.Task.status);
            configurationItemHistoryEntry.task = _serviceCall.Task;
            SaveConfigurationItemHistoryEntry(configurationItemHistoryEntry);
        }

        /// <exception cref="NoUserLoggedInException" />
        public void CreateConfigurationItemHistoryEntryOnAttachmentAdded(ConfigurationItem _configurationItem )
        {
            // Records only the field key on the item; nothing identifies the attachment itself.
            ConfigurationItemHistoryEntry configurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_configurationItem);
            configurationItemHistoryEntry.field = "ConfigurationItemHistory.Attachment.Added";
            SaveConfigurationItemHistoryEntry(configurationItemHistoryEntry);
        }

        /// <exception cref="NoUserLoggedInException" />
        public void CreateConfigurationItemHistoryEntryOnAttachmentDeleted(ConfigurationItem _configurationItem )
        {
            ConfigurationItemHistoryEntry configurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_configurationItem);
            configurationItemHistoryEntry.field = "ConfigurationItemHistory.Attachment.Removed";
            SaveConfigurationItemHistoryEntry(configurationItemHistoryEntry);
        }


        /// <exception cref="NoUserLoggedInException" />
        public void CreateConfigurationItemHistoryEntryOnTaskDeleted(ConfigurationItem _configurationItem )
        {
            // A null item ends the call silently, before any user lookup, so deleting a task
            // without an item writes no entry and cannot throw for a missing user.
            if (_configurationItem == null) {
                return;
            }

            ConfigurationItemHistoryEntry configurationItemHistoryEntry = CreateConfigurationItemHistoryEntryFromConfigurationItem(_configurationItem);
            configurationItemHistoryEntry.field = "ConfigurationItemHistory.Task.Deleted";
            SaveConfigurationItemHistoryEntry(configurationItemHistoryEntry);
        }

        public void CreateHistoryEntryOnSlaPositionCiAdded (ServiceLevelAgreementPositionConfigurationItem _slaPosCi) {
            // The SLA position entry gets its Assigned key on top of the shared texts; its preset
            // fallback is kept by the save step.
            ConfigurationItemHistoryEntry entry = CreateCiHistoryEntryFromSlaPositionCi(_slaPosCi);
            entry.field = "ConfigurationItemHistory.SlaPosition.Assigned";
            SaveConfigurationItemHistoryEntry(entry);
        }

        public void CreateCiHistoryEntryOnSlaPositionCiRemoved(ServiceLevelAgreementPositionConfigurationItem _slaPosCi) {
            // Same shared texts as the add event, differing only in the UnAssigned key.
            ConfigurationItemHistoryEntry entry = CreateCiHistoryEntryFromSlaPositionCi(_slaPosCi);
            entry.field = "ConfigurationItemHistory.SlaPosition.UnAssigned";

            SaveConfigurationItemHistoryEntry(entry);
        }


        #endregion


    }


}
