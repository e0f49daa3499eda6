using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class CustomAttributeHeaderDAO : AbstractDAO, ICustomAttributeHeaderDAO
    {
        public CustomAttributeHeader LoadCustomAttributeHeaderByID(long _id)
        {
            throw new NotSupportedException();
        }

        public void SaveCustomAttributeHeader(CustomAttributeHeader _customAttributeHeader)
        {
            SaveObject(_customAttributeHeader);
        }

        /// <summary>
        /// Deletes the headers with the ids and the custom attributes stored under them.
        /// </summary>
        public void DeleteCustomAttributeHeaders(IList _idList)
        {
            long[] ids = CaseQueryFilter.Ids(_idList);
            Execute("DELETE FROM tbCustomAttribute WHERE tbCustomAttributeHeader_ID = ANY(@p0)", ids);
            Execute("DELETE FROM tbCustomAttributeHeader WHERE tbCustomAttributeHeader_ID = ANY(@p0)", ids);
        }

        /// <summary>
        /// The header ids (as long) of the support case configuration items (objects or ids).
        /// </summary>
        public IList GetCustomAttributeHeadersForSupportCaseConfigurationItems(IList _idList)
        {
            return HeaderIds("SELECT tbCustomAttributeHeader_ID FROM tbSupportCaseConfigurationItem WHERE tbSupportCaseConfigurationItem_ID = ANY(@p0) AND tbCustomAttributeHeader_ID IS NOT NULL", _idList);
        }

        /// <summary>
        /// The header ids (as long) of the user configuration items (objects or ids).
        /// </summary>
        public IList GetCustomAttributeHeadersForUserConfigurationItems(IList _idList)
        {
            return HeaderIds("SELECT tbCustomAttributeHeader_ID FROM tbUserConfigurationItem WHERE tbUserConfigurationItem_ID = ANY(@p0) AND tbCustomAttributeHeader_ID IS NOT NULL", _idList);
        }

        private IList HeaderIds(string _sql, IList _idList)
        {
            IList ids = new ArrayList();
            foreach (DataRow row in Query(_sql, CaseQueryFilter.Ids(_idList)).Rows) ids.Add(Convert.ToInt64(row[0]));
            return ids;
        }
    }
}
