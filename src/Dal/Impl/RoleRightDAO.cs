using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The rights of a role are the rows of the relation table tbRole_tbRight.
    /// </summary>
    public class RoleRightDAO : AbstractDAO, IRoleRightDAO
    {
        public IList LoadRoleRights(long _tbRoleID)
        {
            return LoadCollection<Right>("SELECT r.* FROM tbRight r JOIN tbRole_tbRight rr ON rr.tbRight_ID = r.tbRight_ID WHERE rr.tbRole_ID = @p0 ORDER BY r.boRightId", _tbRoleID);
        }

        /// <summary>
        /// Every right but the given ones (rights or right ids).
        /// </summary>
        public IList LoadRoleRights(IList _rightsToExclude)
        {
            return LoadCollection<Right>("SELECT * FROM tbRight WHERE NOT (tbRight_ID = ANY(@p0)) ORDER BY boRightId", (object)CaseQueryFilter.Ids(_rightsToExclude));
        }

        public void DeleteRightsOfRole(long _tbRoleID)
        {
            Execute("DELETE FROM tbRole_tbRight WHERE tbRole_ID = @p0", _tbRoleID);
        }

        public void SaveRightsOfRole(long _tbRoleID, IList _tbRightIDs)
        {
            foreach (long rightId in CaseQueryFilter.Ids(_tbRightIDs))
            {
                Execute("INSERT INTO tbRole_tbRight (tbRole_ID, tbRight_ID) VALUES (@p0, @p1)", _tbRoleID, rightId);
            }
        }
    }
}
