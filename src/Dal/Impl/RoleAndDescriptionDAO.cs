using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// The descriptions of a role are the tbDescription rows named in the relation table tbRole_tbDescription.
    /// </summary>
    public class RoleAndDescriptionDAO : AbstractDAO, IRoleAndDescriptionDAO
    {
        public void DeleteDescriptionsOfRole(Role _role)
        {
            Execute("WITH mapping AS (DELETE FROM tbRole_tbDescription WHERE tbRole_ID = @p0 RETURNING tbDescription_ID) "
                + "DELETE FROM tbDescription WHERE tbDescription_ID IN (SELECT tbDescription_ID FROM mapping)", _role);
        }
    }
}
