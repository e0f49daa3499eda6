/*
 * Declares saved-search storage keyed by string. Saving an ISearch under a name, with a Role,
 * returns its key, and loading a key needs an IMetaSearch. It also tracks a selected search key,
 * maps between names and keys, and exposes ManageRoleSearchRight as a string.
 */
using System;
using System.Web.UI;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface ISavedSearchManager
    {
        String SaveSearch(String _name, ISearch _search, String _currentSearchKey, Role _role);

        void DeleteSearch(String _key);

        ISearch LoadSearch(String _key, IMetaSearch _metaSearch);

        SavedSearchCollection LoadAllSearches();

        string LoadSelectedSearchKey();

        void SaveSelectedSearchKey(String _key);

        String GetSearchName(String _key);

        String GetSearchKey(String _name, bool _isRoleSearch);

        Boolean IsRoleSearch(String _key);

        String ManageRoleSearchRight { get; }
    }
}
