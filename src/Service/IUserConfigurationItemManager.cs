using System.Collections;
using System.Collections.Generic;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    /// <summary>
    /// Interface definition for the userConfigurationItemManager.
    /// </summary>
    public interface IUserConfigurationItemManager
    {
        #region GET

        /// <summary>
        /// Returns a UserConfigurationItem by database id.
        /// </summary>
        /// <param name="_id">the id in database</param>
        UserConfigurationItem GetById(long _id);

        /// <summary>
        /// Returns a UserConfigurationItem by database boid.
        /// </summary>
        /// <param name="_boId">the boid in database</param>
        UserConfigurationItem GetByBoId(string _boId);

        /// <summary>
        /// This methods returns a UserConfigurationItems by User and ConfigurationItem.
        /// </summary>
        /// <param name="_user">Parameter User</param>
        /// <param name="_configurationItem">Parameter ConfigurationItem</param>
        /// <returns>Returns a UserConfigurationItems.</returns>
        UserConfigurationItem GetByUserAndConfigurationItem(User _user, ConfigurationItem _configurationItem);

        /// <summary>
        /// Returns a IList of UserConfigurationItem by ConfigurationItem database id.
        /// </summary>
        /// <param name="_ciID">the ConfigurationItem id in database</param>
        IList GetByConfigurationItemId(long _ciID);

        ///<summary>
        /// Get the ContactPerson, Location, Manufacturer, Partner and Supplier for the ci.
        ///</summary>
        ///<param name="_ciID">Configuration Item database id.</param>
        List<UserConfigurationItem> GetContactPersonAndLocationUserCIByConfigurationItemId(long _ciID);

        #endregion

        #region SAVE and DELETE

        /// <summary>
        /// Saves a new or changed UserConfigurationItem
        /// </summary>
        /// <param name="_userConfigurationItem">Parameter UserConfigurationItem</param>
        void Save(UserConfigurationItem _userConfigurationItem);

        /// <summary>
        /// Saves a new or changed UserConfigurationItem with CustomAttributes
        /// </summary>
        /// <param name="_userConfigurationItem">Parameter UserConfigurationItem</param>
        void Save(UserConfigurationItem _userConfigurationItem, IList _customAttributes);

        /// <summary>
        /// This method is to delete a UserConfigurationItem.
        /// </summary>
        void Delete(UserConfigurationItem _userConfigurationItem);

        /// <summary>
        /// This method is to mark a Collection of <see cref="UserConfigurationItem">UserConfigurationItem</see> deleted.
        /// </summary>
        /// <param name="_idList">Parameter List of UserConfigurationItem Ids</param>
        void Delete(IList _idList);

        /// <summary>
        /// Removes the link between one user and one configuration item, addressed by both ids
        /// rather than by the link's own id.
        /// </summary>
        void DeleteByUserIdConfigurationItemId(long _userId, long _configurationItemId);
        #endregion

        /// <summary>
        /// This method is to retrieve related user configuration items to a user.
        /// This user is either the "CI-User" or the "Customer Configuration Item User".
        /// </summary>
        /// <param name="_user"> Domain Object <see cref="User"/>.</param>
        /// <returns>Returns a list of <see cref="UserConfigurationItem"/>.</returns>
        IList GetUserConfigurationItemsRelatedToUser(User _user);

        /// <summary>
        /// Deletes the assigned configuration item to the firstUser that the secondUser 
        /// has also assigned to him, in case the customer's mandator uses the Global-Data feature.
        /// </summary>
        void DeleteUserCIsFromFirstUserForSecondUserWithSameCI(User _firstUser, User _secondUser);

        /// <summary>
        /// Retrieves the list of UserConfigurationItems associated with a list of Configurationitems
        /// </summary>
        /// <param name="_configurationItemCollection">A list of configurationitem</param>
        IList GetByConfigurationItemCollection(IList _configurationItemCollection);

        /// <summary>
        /// Creates a default search filter for a new customer search.
        /// </summary>
        /// <param name="_search">Search object to add filter to.</param>
        /// <param name="_metaSearch">Parent object of the search with some generic search information.</param>
        void CreateDefaultSearchFilter(ISearch _search, IMetaSearch _metaSearch);
    }
}
