using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalsaVel.ApplicationLog;
using CalsaVel.Core.Support;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Service.Exceptions;
using CalsaVel.Service.Validation;
using CalsaVel.Support;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation {
    /// <summary>
    /// Default Implementierung des UserConfigurationItem Managers.
    /// </summary>
    public class UserConfigurationItemManager : IUserConfigurationItemManager {

        /// <summary>
        /// Manager für das Hinzufügen von benutzerdefinierten Attributen.
        /// </summary>
        private ICustomAttributeManager customAttributeManager;

        /// <summary>
        /// Manager für den Zugriff auf die Attributklasse CustomAttributeHeader.
        /// </summary>
        private ICustomAttributeGroupManager customAttributeGroupManager;

        /// <summary>
        /// Zugriff auf NHibernate-Funktionalitäten bezüglich der Attributklasse CustomAttributeHeader.
        /// </summary>
        private ICustomAttributeHeaderDAO customAttributeHeaderDAO;

        /// <summary>
        /// Zugriff auf die NHibernate-Funktionalitäten der UserConfigurationItem-Klasse.
        /// </summary>
        private IUserConfigurationItemDAO userConfigurationItemDAO;

        /// <summary>
        /// Manager für die Historie der ConfigurationItems.
        /// </summary>
        private IConfigurationItemHistoryManager configurationItemHistoryManager;

        /// <summary>
        /// Setter-Annotation für CustomAttributeManager.
        /// </summary>
        public ICustomAttributeManager CustomAttributeManager {
            set { customAttributeManager = value; }
        }

        /// <summary>
        /// Setter-Annotation für CustomAttributeGroupManager.
        /// </summary>
        public ICustomAttributeGroupManager CustomAttributeGroupManager {
            set { customAttributeGroupManager = value; }
        }

        /// <summary>
        /// Setter-Annotation für CustomAttributeHeaderDAO.
        /// </summary>
        public ICustomAttributeHeaderDAO CustomAttributeHeaderDAO {
            set { customAttributeHeaderDAO = value; }
        }

        /// <summary>
        /// Setter-Annotation für userConfigurationItemDAO.
        /// </summary>
        public IUserConfigurationItemDAO UserConfigurationItemDAO {
            set { userConfigurationItemDAO = value; }
        }

        /// <summary>
        /// Setter-Annotation für ConfigurationItemHistoryManager.
        /// </summary>
        public IConfigurationItemHistoryManager ConfigurationItemHistoryManager {
            set { configurationItemHistoryManager = value; }
        }

        /// <summary>
        /// Verwaltet die User-Session.
        /// </summary>
        public IUserContextManager UserContextManager { get; set; }

        /// <summary>
        /// Gets a UserConfigurationItem.
        /// </summary>
        /// <param name="_id">Id of the UserConfigurationItem.</param>
        /// <returns>UserConfigurationItem object.</returns>
        public UserConfigurationItem GetById(long _id) {
            return userConfigurationItemDAO.GetById(_id);
        }

        /// <summary>
        /// Lädt die UserConfigurationItem anhand einer BoId
        /// </summary>
        /// <param name="_boId">Id of the UserConfigurationItem.</param>
        /// <returns>UserConfigurationItem object.</returns>
        public UserConfigurationItem GetByBoId(string _boId) {
            return userConfigurationItemDAO.GetByBoId(_boId);
        }

        /// <summary>
        /// Gets UserConfigurationItems by the id of the coressponding ConfigurationItem.
        /// </summary>
        /// <param name="_ciID">ConfigurationItem id.</param>
        /// <returns>List of UserConfigurationItems.</returns>
        public IList GetByConfigurationItemId(long _ciID) {
            return userConfigurationItemDAO.GetByConfigurationItemId(_ciID);
        }

        /// <summary>
        /// Get the UserConfigurationItem for a given User and ConfigurationItem.</summary>
        /// <param name="_user">User object.</param>
        /// <param name="_configurationItem">ConfigurationItem Object.</param>
        /// <returns>UserConfigurationItem object.</returns>
        public UserConfigurationItem GetByUserAndConfigurationItem(User _user, ConfigurationItem _configurationItem) {
            return userConfigurationItemDAO.GetByUserIdAndConfigurationItemId(_user.Id, _configurationItem.Id);
        }

        /// <summary>
        /// Lädt alle Ansprechpartner des entsprechenden ConfigurationItems.
        /// </summary>
        /// <param name="_ciID">ID des ConfigurationItems.</param>
        /// <returns>Liste von UserConfigurationItems.</returns>
        public List<UserConfigurationItem> GetContactPersonAndLocationUserCIByConfigurationItemId(long _ciID) {
            IList result = userConfigurationItemDAO.GetContactPersonAndLocationUserCIByConfigurationItemId(_ciID);
            List<UserConfigurationItem> castedResult =
                new List<UserConfigurationItem>(new ListAdapterCollection<UserConfigurationItem>(result));
            return castedResult;
        }

        /// <summary>
        /// Saves a UserConfigurationItem.
        /// </summary>
        /// <param name="_userConfigurationItem">UserConfigurationItem object.</param>
        public void Save(UserConfigurationItem _userConfigurationItem) {
            // Capture whether the item is new before saving, because after the DAO save it counts
            // as persistent and the history entry below would never be written.
            var isNew = !_userConfigurationItem.isPersistent();
            // "POS" and "ASP" are exclusive per ConfigurationItem: any other user link of the same
            // CI holding the same type loses it before this one is saved. A null RelationType
            // throws here.
            if (_userConfigurationItem.RelationType.Equals("POS") ||
                _userConfigurationItem.RelationType.Equals("ASP")) {
                // Loads every user link of the CI this item is (or will be) assigned to, so the
                // matching can be done in memory instead of with further queries.
                var configurationItemUsers = this.GetByConfigurationItemId(_userConfigurationItem.ConfigurationItem.Id);
                // Um sich Kommunikation mit der Datenbank zu sparen, wird die Liste mit Userconfigurationitems zu deren dem CI, das der neuen UserCI zukünftig zugeordnet wird, vorher geklärt.
                IList<UserConfigurationItem> ciUserConfigurationItems =
                    configurationItemUsers.Cast<UserConfigurationItem>().ToList<UserConfigurationItem>();
                IEnumerable<UserConfigurationItem> existingUserConfigurationItemsWithSameRelationType =
                    ciUserConfigurationItems.Where(item => item.RelationType.Equals(_userConfigurationItem.RelationType));
                // Each displaced link gets an empty RelationType and is saved again. The empty
                // type is neither "POS" nor "ASP", so the nested Save goes only one level deep.
                // Those links are already persistent, so they get no history entry.
                foreach (UserConfigurationItem userConfigurationItem in existingUserConfigurationItemsWithSameRelationType) {
                    userConfigurationItem.RelationType = "";
                    Save(userConfigurationItem);
                }
            }
            // Saved only after the other holders of the same relation type have been cleared.
            userConfigurationItemDAO.Save(_userConfigurationItem);

            // Only a first assignment writes an "assigned" history entry. Later updates, such as a
            // changed relation type, write none.
            if (isNew) {
                configurationItemHistoryManager.CreateConfigurationItemHistoryEntryOnUserAssigned(
                _userConfigurationItem);
            }
        }

        /// <summary>
        /// Saves a UserConfigurationItem.
        /// </summary>
        /// <param name="_userConfigurationItem">UserConfigurationItem object.</param>
        public void Save(UserConfigurationItem _userConfigurationItem, IList _customAttributes) {
            // A null or empty attribute list skips header creation and attribute writing
            // completely. The item is then only saved.
            if (_customAttributes != null && _customAttributes.Count > 0) {
                // Sicherstellen, dass ein CustomAttributeHeader für diese CI vorhanden ist
                this.EnsureUserConfigurationItemAttributeHeader(_userConfigurationItem);
                // Saved (through the single-argument Save) before its attributes, so a new item's
                // attribute history is written for its real id.
                this.Save(_userConfigurationItem);
                customAttributeManager.SetCustomAttributes(_userConfigurationItem.CustomAttributeHeader,
                                                           _customAttributes, _userConfigurationItem.Id,
                                                           "UserConfigurationItem");
            } else {
                // Delegates to the single-argument Save, which applies the POS/ASP exclusivity.
                this.Save(_userConfigurationItem);
            }
        }

        /// <summary>
        /// Stellt sicher, dass ein gültiger CustomAttributeHeader gesetzt ist
        /// </summary>
        /// <param name="_userConfigurationItem">Zu überprüfende UserConfigurationItem</param>
        private void EnsureUserConfigurationItemAttributeHeader(UserConfigurationItem _userConfigurationItem) {
            // An existing header is kept as it is. A missing one gets the default group of the
            // CI's mandator.
            if (_userConfigurationItem.CustomAttributeHeader == null) {
                _userConfigurationItem.CustomAttributeHeader = new CustomAttributeHeader();
                // A default group may not exist. Then the header is stored without a group instead
                // of failing the save.
                try {
                    _userConfigurationItem.CustomAttributeHeader.
                        CustomAttributeGroup =
                        customAttributeGroupManager.
                            GetDefaultCustomAttributeGroupByOwnerClass(
                            "UserConfigurationItem",
                            _userConfigurationItem.ConfigurationItem.mandator);
                } catch (Spring.Dao.
                    EmptyResultDataAccessException) {
                    // Wenn es keine CustomAttributeGruppe mit IsOfDefaultType() gibt, dann darf CustomAttributeGroup null bleiben
                }
            }
            // Header speichern
            customAttributeHeaderDAO.SaveCustomAttributeHeader(_userConfigurationItem.CustomAttributeHeader);
        }

        /// <summary>
        /// Deletes a UserConfigurationItem.
        /// </summary>
        /// <param name="_userConfigurationItem">UserConfigurationItem object.</param>
        public void Delete(UserConfigurationItem _userConfigurationItem) {
            // A single delete is routed through the list overload, so history, header cleanup and
            // the transaction are the same as for a bulk delete.
            IList userConfigurationItemsList = new ArrayList();
            userConfigurationItemsList.Add(_userConfigurationItem.Id);
            Delete(userConfigurationItemsList);
        }

        /// <summary>
        /// Deletes a UserConfigurationItem by id.
        /// </summary>
        /// <param name="_idList">UserConfigurationItem id list.</param>
        [Transaction]
        public void Delete(IList _idList) {
            // History entries are written before deleting, because each entry reloads its item by
            // id, and after deletion the item would be gone. The list must hold boxed long values,
            // or the cast in the foreach throws InvalidCastException.
            foreach (long userConfigurationItemId in _idList) {
                this.CreateConfigurationItemHistoryEntryOnUserUnAssigned(userConfigurationItemId);
            }

            // Header ids are looked up through the items, so they must be read before the items
            // are deleted. The headers themselves are removed last, after the items that reference
            // them.
            IList headerIds = customAttributeHeaderDAO.GetCustomAttributeHeadersForUserConfigurationItems(_idList);
            userConfigurationItemDAO.DeleteUserConfigurationItems(_idList);
            customAttributeHeaderDAO.DeleteCustomAttributeHeaders(headerIds);
        }

        /// <summary>
        /// Deletes a UserConfigurationItem by User and ConfigurationItem id.
        /// </summary>
        /// <param name="_userCI">User id</param>
        /// <param name="_configurationItemId">ConfigurationItem id.</param>
        [Transaction]
        public void DeleteByUserIdConfigurationItemId(long _userCI, long _configurationItemId) {
            // Resolves the pair to a single item id and reuses the transactional list delete.
            UserConfigurationItem userConfigurationItem =
                userConfigurationItemDAO.GetByUserIdAndConfigurationItemId(_userCI, _configurationItemId);
            IList idList = new ArrayList(1);
            idList.Add(userConfigurationItem.Id);
            this.Delete(idList);
        }

        /// <summary>
        /// Löscht die UserCIs des ersten Users, der eine UserCI mit der gleichen CI wie der zweite hat.
        /// </summary>
        /// <param name="_firstUser">Wessen UserCIs geprüft werden sollen.</param>
        /// <param name="_secondUser">gegen dessen UserCIs geprüft werden soll.</param>
        public void DeleteUserCIsFromFirstUserForSecondUserWithSameCI(User _firstUser, User _secondUser) {
            // Only the first user's links are removed. The second user's links serve as the
            // comparison set.
            IList userConfigurationItemIds =
                userConfigurationItemDAO.LoadUserCIIdsFromFirstUserForSecondWithSameCI(_firstUser, _secondUser);
            Delete(userConfigurationItemIds);
        }

        /// <summary>
        /// Gets all UserConfigurationItems the given User is related to.
        /// </summary>
        /// <param name="_user">User</param>
        /// <returns>All UserConfigurationItems the given User is in relation with.</returns>
        public IList GetUserConfigurationItemsRelatedToUser(User _user) {
            return userConfigurationItemDAO.GetUserConfigurationItemsRelatedToUser(_user);
        }

        /// <summary>
        /// Gets all user configuration items associated with a <see cref="ConfigurationItem"/>.
        /// </summary>
        /// <param name="_configurationItemCollection">
        /// a collection of <see cref="ConfigurationItem"/> 
        /// to search for.</param>
        /// <returns>UserConfigurationItem collection.</returns>
        public IList GetByConfigurationItemCollection(IList _configurationItemCollection) {
            return userConfigurationItemDAO.LoadByConfigurationItemCollection(_configurationItemCollection);
        }

        /// <summary>
        ///  Creates ConfigurationItemHistoryEntry when a UserConfigurationItem is Assigned
        /// </summary>
        /// <param name="_userConfigurationItem"></param>
        protected virtual void CreateConfigurationItemHistoryEntryOnUserAssigned(
            UserConfigurationItem _userConfigurationItem) {
            configurationItemHistoryManager.CreateConfigurationItemHistoryEntryOnUserAssigned(
                _userConfigurationItem);
        }

        /// <summary>
        /// Overload that loads the item by id before writing the history entry.
        /// </summary>
        protected virtual void CreateConfigurationItemHistoryEntryOnUserAssigned(
            long _userConfigurationItemId) {
            UserConfigurationItem userConfigurationItem = userConfigurationItemDAO.GetById(_userConfigurationItemId);
            this.CreateConfigurationItemHistoryEntryOnUserAssigned(userConfigurationItem);
        }

        /// <summary>
        /// Creates ConfigurationItemHistoryEntry when a UserConfigurationItem is UnAssigned
        /// </summary>
        /// <param name="_userConfigurationItem"></param>
        protected virtual void CreateConfigurationItemHistoryEntryOnUserUnAssigned(
            UserConfigurationItem _userConfigurationItem) {
            configurationItemHistoryManager.CreateConfigurationItemHistoryEntryOnUserUnAssigned(
                _userConfigurationItem);
        }

        /// <summary>
        /// Overload that loads the item by id. It must run while the item still exists.
        /// </summary>
        protected virtual void CreateConfigurationItemHistoryEntryOnUserUnAssigned(
            long _userConfigurationItemId) {
            UserConfigurationItem userConfigurationItem = userConfigurationItemDAO.GetById(_userConfigurationItemId);
            this.CreateConfigurationItemHistoryEntryOnUserUnAssigned(userConfigurationItem);
        }

        public void CreateDefaultSearchFilter(ISearch _search, IMetaSearch _metaSearch) {
            this.AddDefaultFilters(_search, _metaSearch);
        }

        /// <summary>
        /// Fügt die defaults Filter hinzu.
        /// </summary>
        /// <param name="_search">Suchobjekt.</param>
        /// <param name="_metaSearch">Metsearch.</param>
        private void AddDefaultFilters(ISearch _search, IMetaSearch _metaSearch) {
            // Restricts results to the mandator of the current user's active role. This needs an
            // initialized user context, otherwise UserContextManager throws UserNotFoundException.
            IMetaFilter mandatorFilter = _metaSearch.MetaFilters["Mandator"];
            FilterParameterCollection mandatorParameters = mandatorFilter.CreateBlankParameters();
            mandatorParameters["MandatorID"].Value = this.UserContextManager.CurrentUser.currentRole.mandator.Id;
            _search.AddFilter(mandatorFilter.Name, mandatorParameters);

            // Filter zum Ausblenden von deleted ConfigurationItems
            this.AddFilterForDeletedCIs(_search, _metaSearch);

            // Filter für direkle UserConfigurationItems
            IMetaFilter userConfigurationItemFilter = _metaSearch.MetaFilters["UserConfigurationItem"];
            // A filter that takes no parameters, so an empty parameter collection is enough.
            _search.AddFilter(userConfigurationItemFilter.Name, new FilterParameterCollection());
        }

        /// <summary>
        /// Fügt den Filter zum Filtern von Deletet ConfigurationItems hinzu, wenn keinen anderen Filter, der gelöschten 
        /// ConfigurationItems enthält, vorhanden ist.
        /// </summary>
        /// <param name="_search">Suchobjekt.</param>
        /// <param name="_metaSearch">Metsearch.</param>
        private void AddFilterForDeletedCIs(ISearch _search, IMetaSearch _metaSearch) {
            bool addIgnoreDeletedConfigurationItemsFilter = true;
            // Deleted CIs are hidden unless some enabled AddDeletedConfigurationItems filter
            // exists in this search or a child search. Disabled filters of that name don't count.
            FilterCollection filters = _search.GetFilterFromSearchOrChildSearch("AddDeletedConfigurationItems");
            foreach (IFilter filter in filters) {
                if (filter.Enabled) {
                    addIgnoreDeletedConfigurationItemsFilter = false;
                }
            }
            if (addIgnoreDeletedConfigurationItemsFilter) {
                _search.AddFilter("IgnoreDeletedConfigurationItems", _metaSearch);
            }
        }
    }
}
