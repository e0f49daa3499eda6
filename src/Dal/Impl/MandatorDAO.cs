using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class MandatorDAO : AbstractDAO, IMandatorDAO
    {
        public Mandator LoadMandatorById(long _id)
        {
            return LoadById<Mandator>(_id);
        }

        /// <summary>
        /// The mandators of the roles assigned to the user.
        /// </summary>
        public List<int> LoadAllMandatorIdsOfUserId(long _userId)
        {
            DataTable table = Query("SELECT DISTINCT r.tbMandator_ID FROM tbRole r JOIN tbUser_tbRole ur ON ur.tbRole_ID = r.tbRole_ID WHERE ur.tbUser_ID = @p0 AND r.tbMandator_ID IS NOT NULL ORDER BY r.tbMandator_ID", _userId);
            List<int> ids = new List<int>();
            foreach (DataRow row in table.Rows)
            {
                ids.Add(Convert.ToInt32(row["tbMandator_ID"]));
            }
            return ids;
        }

        public Mandator LoadMandatorByBoId(string _boId)
        {
            throw new NotSupportedException();
        }

        public IList LoadAllMandators()
        {
            return LoadCollection<Mandator>("SELECT * FROM tbMandator ORDER BY boMandatorId");
        }

        public void Save(Mandator _mandator)
        {
            SaveObject(_mandator);
        }
    }
}
