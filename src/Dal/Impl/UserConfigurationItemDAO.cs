/*
 * Reads and writes tbUserConfigurationItem rows, each linking a user to a configuration item with
 * a relation type. Lookups go by row id, bo id, user, configuration item or a collection of items.
 * Deletion takes a list of ids in one statement, and one query finds the links two users share.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class UserConfigurationItemDAO : AbstractDAO, IUserConfigurationItemDAO
    {
        public UserConfigurationItem GetById(long _id)
        {
            return LoadById<UserConfigurationItem>(_id);
        }

        public UserConfigurationItem GetByBoId(string _boId)
        {
            return LoadSingle<UserConfigurationItem>("SELECT * FROM tbUserConfigurationItem WHERE boUserConfigurationItemId = @p0", _boId);
        }

        public UserConfigurationItem GetByUserIdAndConfigurationItemId(long _userId, long _configurationItemId)
        {
            return LoadSingle<UserConfigurationItem>("SELECT * FROM tbUserConfigurationItem WHERE tbUser_ID = @p0 AND tbConfigurationItem_ID = @p1", _userId, _configurationItemId);
        }

        public UserConfigurationItem GetByCompanyAndConfigurationItem(Company _company, ConfigurationItem _configurationItem)
        {
            throw new NotSupportedException();
        }

        public IList GetByConfigurationItemId(long _ciID)
        {
            // Rows are ordered by row id, as in the other list queries here.
            return LoadCollection<UserConfigurationItem>("SELECT * FROM tbUserConfigurationItem WHERE tbConfigurationItem_ID = @p0 ORDER BY tbUserConfigurationItem_ID", _ciID);
        }

        public void Save(UserConfigurationItem _userConfigurationItem)
        {
            SaveObject(_userConfigurationItem);
        }

        public void DeleteUserConfigurationItems(IList _idList)
        {
            // ANY takes the whole id array at once. Ids without a row are passed over, and an
            // empty array deletes nothing.
            Execute("DELETE FROM tbUserConfigurationItem WHERE tbUserConfigurationItem_ID = ANY(@p0)", CaseQueryFilter.Ids(_idList));
        }

        public IList GetUserConfigurationItemsRelatedToUser(User _user)
        {
            return LoadCollection<UserConfigurationItem>("SELECT * FROM tbUserConfigurationItem WHERE tbUser_ID = @p0 ORDER BY tbUserConfigurationItem_ID", _user);
        }

        /// <summary>
        /// The ids (as long) of the first user's links to configuration items that the second user is
        /// linked to as well.
        /// </summary>
        public IList LoadUserCIIdsFromFirstUserForSecondWithSameCI(User _firstUser, User _secondUser)
        {
            // @p0 is the first user and @p1 the second. If the first user is linked to items A and
            // B and the second to B and C, only the id of the first user's link to B comes back.
            DataTable table = Query("SELECT tbUserConfigurationItem_ID FROM tbUserConfigurationItem WHERE tbUser_ID = @p0"
                                    + " AND tbConfigurationItem_ID IN (SELECT tbConfigurationItem_ID FROM tbUserConfigurationItem WHERE tbUser_ID = @p1)", _firstUser, _secondUser);
            IList ids = new ArrayList();
            // Each id is converted to a long, so callers can cast the elements directly.
            foreach (DataRow row in table.Rows) ids.Add(Convert.ToInt64(row[0]));
            return ids;
        }

        public IList LoadByConfigurationItemCollection(IList _configurationItemCollection)
        {
            return LoadCollection<UserConfigurationItem>("SELECT * FROM tbUserConfigurationItem WHERE tbConfigurationItem_ID = ANY(@p0) ORDER BY tbUserConfigurationItem_ID",
                                                         CaseQueryFilter.Ids(_configurationItemCollection));
        }

        /// <summary>
        /// The links of the configuration item as contact person ("ASP") or location ("POS").
        /// </summary>
        public IList GetContactPersonAndLocationUserCIByConfigurationItemId(long _ciID)
        {
            // Rows of any other relation type, or with a NULL relation type, are left out.
            return LoadCollection<UserConfigurationItem>("SELECT * FROM tbUserConfigurationItem WHERE tbConfigurationItem_ID = @p0 AND relationType IN ('ASP', 'POS') ORDER BY tbUserConfigurationItem_ID", _ciID);
        }
    }
}
