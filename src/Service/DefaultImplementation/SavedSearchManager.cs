/*
 * Keeps named searches for the current user and for the user's current role in the personalization
 * store, one collection per owner under personalizationKey. In memory each key carries a "Role."
 * or "User." prefix so both scopes fit in one collection; on save the prefix is stripped and only
 * entries of the target scope are written back. SaveSearch, DeleteSearch and LoadSearch all edit
 * such a merged view and persist it through SaveSearches, while the selected search key is stored
 * apart, per user and role.
 */
using System;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
    public class SavedSearchManager : ISavedSearchManager
    {
        private readonly string personalizationKey = string.Empty;
        private readonly string manageRoleSearchesRight = string.Empty;
        private const string RolePrefix = "Role.";
        private const string UserPrefix = "User.";
        private const string SelectedQueryKeyPrefix = ".SelectedSearch";

        public IPersonalizationManager PersonalizationManager { protected get; set; }
        
        public IUserContextManager UserContextManager { protected get; set; }

        private string SelectedSearchKey
        {
            // For example a personalization key "CaseSearch" gives "CaseSearch.SelectedSearch".
            get { return personalizationKey + SelectedQueryKeyPrefix; }
        }

        /// <summary>
        /// Right required to manage the role searches.
        /// </summary>
        public string ManageRoleSearchRight
        {
            get { return manageRoleSearchesRight; }
        }

        public SavedSearchManager(string _personalizationKey, string _manageSearchRight)
        {
            // An empty key is refused because every stored collection and the selected-search key
            // are built from it; the right name is taken as given.
            if (string.IsNullOrEmpty(_personalizationKey))
            {
                throw new Exception("Saved search query key should not be null or empty");
            }
            personalizationKey = _personalizationKey;
            manageRoleSearchesRight = _manageSearchRight;
        }

        public string SaveSearch(string _name, ISearch _search, string _currentSearchKey, Role _role)
        {
            if (IsRoleSearch(_currentSearchKey))
            {
                // A key with the role prefix always targets the current user's current role,
                // whatever role was passed in.
                _role = UserContextManager.CurrentUser.currentRole;
            }

            bool isRoleSearch = (_role != null);
            // A null key becomes empty; since every key in the collection is prefixed, an empty
            // key never matches a stored search.
            string key = _currentSearchKey;
            if (_currentSearchKey == null)
            {
                key = string.Empty;
            }

            //Load all of the users searches AND the searches for the role the user is in if the right level is correct
            SavedSearchCollection savedSearches = LoadAllSearches(_role);

            // With a role, the collection holds only that role's searches; without one it holds
            // both the current role's and the user's searches.
            bool searchRecordExists = savedSearches.ContainsKey(key);
            bool searchRecordIsRoleSearchAndIsNeedToSaveRoleSearch = IsRoleSearch(key) == isRoleSearch;
            bool nameIsEmptyOrNameIsEqualToKey = string.IsNullOrEmpty(_name) || _name.Equals(GetSearchName(key));
            // An existing search is replaced only if its key exists, its scope matches the
            // intended one and the name is empty or unchanged; with key "User.Open", name "Open"
            // updates, while "Open2" falls through to creating a new search.
            bool isUpdatedExistingSearch = searchRecordExists &&
                                           searchRecordIsRoleSearchAndIsNeedToSaveRoleSearch &&
                                           nameIsEmptyOrNameIsEqualToKey;

            string actualSearchKey;
            // On the new-search path, a search coming from a role key is saved as a user search:
            // the role is dropped and the collection reloaded with user entries, so "Role.Open"
            // saved as "Mine" becomes "User.Mine". A role passed with a non-role key still creates
            // a role search.
            if (isUpdatedExistingSearch)
            {
                //update the Search.
                actualSearchKey = key;
                savedSearches[key] = _search;
            }
            else
            {
                //add a new Search.
                //create the key from the name.
                isRoleSearch = isRoleSearch && (!IsRoleSearch(_currentSearchKey));

                // We create a new user search
                if (!isRoleSearch && (_role != null))
                {
                    // don't use the right role stuff, because we are making a user search, not a role search.
                    _role = null;
                    // update the search collection to include the user searches
                    savedSearches = LoadAllSearches(_role);
                }

                string name;
                if (!String.IsNullOrEmpty(_name))
                {
                    name = _name;
                }
                else
                {
                    // With no name given, the name comes from the current key; a key without a
                    // prefix yields null, which GetSearchKey rejects with ArgumentNullException.
                    name = GetSearchName(key);
                }

                actualSearchKey = GetSearchKey(name, isRoleSearch);

                // A new key that collides with one already in the same scope is refused, not
                // overwritten.
                if (savedSearches.ContainsKey(actualSearchKey))
                {
                    throw new SavedSearchExistsException();
                }

                if (!String.IsNullOrEmpty(name))
                {
                    //add the new key-value pair to the dictionary
                    savedSearches.Add(actualSearchKey, _search);
                }
                else
                {
                    // Reached only when the name is empty, which happens when the current key is a
                    // bare prefix such as "User.".
                    throw new ArgumentException();
                }
            }

            // The check comes after the in-memory change but before SaveSearches, so a refused
            // role search leaves the store untouched.
            if (!IsCurrentUserAllowedToSave(actualSearchKey))
            {
                throw new SavedSearchNotAccessibleException(String.Format(
                    "The search '{0}' cannot be accessed by the current user (ID = {1}, loginName = '{2}').",
                    actualSearchKey,
                    UserContextManager.CurrentUser.Id,
                    UserContextManager.CurrentUser.loginName));
            }

            //save the searches in the db
            SaveSearches(savedSearches, _role);

            return actualSearchKey;
        }

        public void DeleteSearch(string _key)
        {
            SavedSearchCollection savedSearches = LoadAllSearches();
            if (savedSearches != null)
            {
                savedSearches.Remove(_key);

                // Deleted search may be loaded as the default selected search.
                string selectedSearchKey = LoadSelectedSearchKey();
                // A deleted search that was the stored selection resets the selection to an empty
                // string, so it no longer names a missing entry.
                if (string.Equals(selectedSearchKey, _key, StringComparison.Ordinal))
                {
                    SaveSelectedSearchKey(string.Empty);
                }

                Role role = null;
                // The key's prefix decides which collection is rewritten; SaveSearches writes only
                // that scope, so the other one stays as stored.
                if (IsRoleSearch(_key))
                {
                    role = UserContextManager.CurrentUser.currentRole;
                }
                SaveSearches(savedSearches, role);
            }
        }

        public CalsaVel.Support.ISearch LoadSearch(string _key, IMetaSearch _metaSearch)
        {
            SavedSearchCollection savedSearches = LoadAllSearches();
            // Use saved version only if the values (enums) are valid.
            if (savedSearches != null && savedSearches.ContainsKey(_key))
            {
                // Update the filter values to the ones actually in the database. 
                ISearch loadedSearch = savedSearches[_key];
                // Filters are refreshed only when a meta search is given; the search is written
                // back only if something changed and the user may save it, and because name and
                // key are unchanged SaveSearch takes its update path.
                if (_metaSearch != null)
                {
                    bool searchWasUpdated = loadedSearch.UpdateFiltersRecursive(_metaSearch.MetaFilters);
                    // If the search was actually updated, store it. This prevents unnecessary save operations.
                    if (searchWasUpdated && IsCurrentUserAllowedToSave(_key))
                    {
                        string searchName = GetSearchName(_key);
                        Role role = null;
                        if (IsRoleSearch(_key))
                        {
                            role = UserContextManager.CurrentUser.currentRole;
                        }
                        SaveSearch(searchName, loadedSearch, _key, role);
                    }
                }

                return savedSearches[_key];
            }
            return null;
        }

        public SavedSearchCollection LoadAllSearches()
        {
            var savedSearchCollection = new SavedSearchCollection();

            // Role searches are added before user searches; their different prefixes keep the two
            // sets apart, and a missing or non-collection entry counts as empty.
            SavedSearchCollection roleResult = PersonalizationManager.LoadData(
                UserContextManager.CurrentUser.currentRole,
                personalizationKey) as SavedSearchCollection;

            SavedSearchCollection userResult = PersonalizationManager.LoadData(
                UserContextManager.CurrentUser,
                personalizationKey) as SavedSearchCollection;

            AddSearches(savedSearchCollection, roleResult, true);
            AddSearches(savedSearchCollection, userResult, false);

            return savedSearchCollection;
        }

        /// <summary>
        /// With a role, only that role's searches are loaded and prefixed, so a later SaveSearches
        /// for that role writes back exactly this set.
        /// </summary>
        private SavedSearchCollection LoadAllSearches(Role _role)
        {
            SavedSearchCollection resultCollection;

            if (_role == null)
            {
                resultCollection = LoadAllSearches();
            }
            else
            {
                var collection = PersonalizationManager.LoadData(
                    _role,
                    personalizationKey) as SavedSearchCollection;
                if (collection == null)
                {
                    collection = new SavedSearchCollection();
                }
                resultCollection = ChangeSavedSearchKeys(collection, true);
            }

            return resultCollection;
        }

        public bool IsRoleSearch(string _key)
        {
            return (_key != null) && _key.StartsWith(RolePrefix);
        }

        private void AddSearches(SavedSearchCollection _destinationCollection, SavedSearchCollection _sourceCollection, bool _forRole)
        {
            if (_sourceCollection != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, ISearch> item in _sourceCollection)
                {
                    // Stored names are bare; prefixing gives each entry its scope, e.g. "Open"
                    // from the role collection becomes "Role.Open".
                    _destinationCollection.Add(GetSearchKey(item.Key, _forRole), item.Value);
                }
            }
        }

        private void SaveSearches(SavedSearchCollection _savedSearches, Role _role)
        {
            var collectionToSave = new SavedSearchCollection();

            foreach (System.Collections.Generic.KeyValuePair<string, ISearch> item in _savedSearches)
            {
                // With a null role, "User.Open" is saved as "Open" and "Role.Open" is skipped;
                // with a role, only role keys are kept.
                bool searchMatchesTargetScope = IsRoleSearch(item.Key) == (!(_role == null));
                if (searchMatchesTargetScope)
                {
                    collectionToSave.Add(GetSearchName(item.Key), item.Value);
                }                
            }

            if (_role != null)
            {
                PersonalizationManager.SaveData(_role, personalizationKey, collectionToSave);
            }
            else
            {
                PersonalizationManager.SaveData(UserContextManager.CurrentUser, personalizationKey, collectionToSave);
            }
        }

        public void SaveSelectedSearchKey(string _key)
        {
            PersonalizationManager.SaveData(
                UserContextManager.CurrentUser,
                UserContextManager.CurrentUser.currentRole,
                SelectedSearchKey,
                _key);
        }

        public string LoadSelectedSearchKey()
        {
            // Returns null when nothing is stored or the stored value is not a string.
            return PersonalizationManager.LoadData(
                UserContextManager.CurrentUser,
                UserContextManager.CurrentUser.currentRole,
                SelectedSearchKey) as string;
        }

        public string GetSearchName(string _key)
        {
            string name = null;
            // "Role.Open" gives "Open"; a key with neither prefix gives null, and a null key
            // throws.
            if (_key.StartsWith(RolePrefix))
            {
                name = _key.Substring(SavedSearchManager.RolePrefix.Length);
            }
            if (_key.StartsWith(UserPrefix))
            {
                name = _key.Substring(SavedSearchManager.UserPrefix.Length);
            }
            return name;
        }

        public string GetSearchKey(string _name, bool _isRoleSearch)
        {
            // "Open" with true gives "Role.Open"; an empty name gives a bare prefix.
            if (_name == null)
            {
                throw new ArgumentNullException("_name");
            }
            string key;
            if (_isRoleSearch)
            {
                key = RolePrefix + _name;
            }
            else
            {
                key = UserPrefix + _name;
            }
            return key;
        }

        private SavedSearchCollection ChangeSavedSearchKeys(SavedSearchCollection _savedSearchCollection, bool _isRoleSearch)
        {
            var result = new SavedSearchCollection();

            if (_savedSearchCollection == null)
            {
                return result;
            }

            foreach (var item in _savedSearchCollection)
            {
                result.Add(GetSearchKey(item.Key, _isRoleSearch), item.Value);
            }

            return result;
        }

        private bool IsCurrentUserAllowedToSave(string _searchKey)
        {
            // A key without the role prefix, including an empty one, always passes; only role keys
            // consult the principal.
            return (IsRoleSearch(_searchKey) && UserContextManager.CurrentPrincipal.IsInRole(manageRoleSearchesRight))
                   || !IsRoleSearch(_searchKey);
        }
    }
}
