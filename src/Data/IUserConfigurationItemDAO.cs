using System.Collections;
using System.Collections.Generic;

using CalsaVel.Domain;

namespace CalsaVel.Data
{
    /// <summary>
    /// Data access for UserConfigurationItem, which links a user or company to a configuration
    /// item. The Get* lookups return single typed objects. GetByConfigurationItemId and
    /// GetContactPersonAndLocationUserCIByConfigurationItemId return untyped lists, so callers must
    /// cast each element. Deletion works on a list of IDs rather than on objects, so callers can
    /// remove links without loading them. LoadUserCIIdsFromFirstUserForSecondWithSameCI compares
    /// the items of two users, and argument order matters: results always belong to the first user.
    /// </summary>
    public interface IUserConfigurationItemDAO
    {
        /// <summary>
        /// Wrapper function for LoadBy-Value but typed to UserConfigurationItem object
        /// </summary>
        UserConfigurationItem GetById(long _id);

        /// <summary>
        /// Wrapper function for LoadBy-Value but typed to UserConfigurationItem object
        /// </summary>
        UserConfigurationItem GetByBoId(string _boId);

        /// <summary>
        /// Wrapper function for LoadBy-Value but typed to UserConfigurationItem object
        /// </summary>
        UserConfigurationItem GetByUserIdAndConfigurationItemId(long _userId, long _configurationItemId);

        /// <summary>
        /// Wrapper function for LoadBy-Value but typed to UserConfigurationItem object
        /// </summary>
	    UserConfigurationItem GetByCompanyAndConfigurationItem(Company _company, ConfigurationItem _configurationItem);

	    /// <summary>
        /// Loads all UserConfigurationItem entries connected to the provided ci
	    /// </summary>
        IList GetByConfigurationItemId(long _ciID);

        /// <summary>
        /// Saves the provided UserConfigurationItem to database
        /// </summary>
	    void Save(UserConfigurationItem _userConfigurationItem);

        /// <summary>
        /// Deletes all UserConfigurationItems whose ids are contained within the IList passed as an argument
        /// </summary>
	    void DeleteUserConfigurationItems(IList _idList);

        /// <summary>
        /// Loads the user configuration items which are related to the user in the parameter
        /// </summary>
        /// <returns>IList</returns>
	    IList GetUserConfigurationItemsRelatedToUser(User _user);

	    /// <summary>
	    /// Gets all UserConfigurationItem objects where UserConfigurationItem.User = firstUser and UserConfigurationItem.ConfigurationItem = one of secondUserConfigurationItems.ConfigurationItem 
	    /// </summary>
        IList LoadUserCIIdsFromFirstUserForSecondWithSameCI(User _firstUser, User _secondUser);

        /// <summary>
        /// Loads all UserConfigurationItems with items related to provided ConfigurationItemCollection_List
        /// </summary>
        IList LoadByConfigurationItemCollection(IList _configurationItemCollection);

        /// <summary>
        /// Loads location and contact person for provided ci id
        /// </summary>
        IList GetContactPersonAndLocationUserCIByConfigurationItemId(long _ciID);
    }
}
