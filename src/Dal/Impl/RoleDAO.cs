/*
 * Reads and writes tbRole rows of a mandator. The search wraps its matching rows in a DataSet; a
 * single role is loaded by id, and all of a mandator's roles are loaded as a list ordered by
 * boRoleId. Saving and deleting go through the base class, and a count shows whether another role
 * already has a name.
 */
using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class RoleDAO : AbstractDAO, IRoleDAO
    {
        /// <summary>
        /// The roles of the mandator whose business-object id contains the given text (all of them
        /// for an empty text).
        /// </summary>
        public DataSet SearchRoles(string _boRoleId, long _mandatorId, string _sortColumn, string _sortDirection)
        {
            // The text is wrapped in % on both sides, so ILIKE matches it anywhere and without
            // regard to case; a null text becomes empty, giving '%%', which matches every non-null
            // boRoleId. Example: "adm" finds both "Admin" and "SysAdm".
            DataTable roles = Query("SELECT * FROM tbRole WHERE tbMandator_ID = @p0 AND boRoleId ILIKE '%' || @p1 || '%'" + UsersSortClause.OrderBy(_sortColumn, _sortDirection, "boRoleId"),
                _mandatorId, _boRoleId ?? string.Empty);
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(roles);
            return dataSet;
        }

        public Role LoadById(long _id)
        {
            return LoadById<Role>(_id);
        }

        public void SaveOrUpdate(Role _role)
        {
            SaveObject(_role);
        }

        public IList GetAllRoles(long _mandatorId)
        {
            return LoadCollection<Role>("SELECT * FROM tbRole WHERE tbMandator_ID = @p0 ORDER BY boRoleId", _mandatorId);
        }

        public void Delete(Role _role)
        {
            DeleteObject(_role);
        }

        public int LoadRoleCountWithSameNameForMandator(string _roleName, long _roleID, Mandator _mandator)
        {
            // The role's own row is left out by tbRole_ID <> @p1, so a role keeping its name
            // doesn't count itself; any result above zero means another role of the mandator
            // already uses the name.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbRole WHERE boRoleId = @p0 AND tbRole_ID <> @p1 AND tbMandator_ID = @p2", _roleName, _roleID, _mandator));
        }
    }
}
