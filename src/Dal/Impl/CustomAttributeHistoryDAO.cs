using System;
using System.Collections;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Custom attribute history entries; an entry's changeText holds the template id.
    /// </summary>
    public class CustomAttributeHistoryDAO : AbstractDAO, ICustomAttributeHistoryDAO
    {
        /// <summary>
        /// The entries of the object, newest first, with the names of the user and the substitute.
        /// </summary>
        public DataTable LoadCustomAttributeHistoryEntriesForRelatedObject(long _relatedObjectId, string _ownerClass)
        {
            return Query("SELECT h.*, u.loginName, u.firstName, u.lastName, su.loginName AS substituteLoginName, su.firstName AS substituteFirstName, su.lastName AS substituteLastName"
                         + " FROM tbCustomAttributeHistoryEntry h LEFT JOIN tbUser u ON u.tbUser_ID = h.tbUser_ID LEFT JOIN tbUser su ON su.tbUser_ID = h.tbSubstituteUser_ID"
                         + " WHERE h.tbRelatedObjectID = @p0 AND h.ownerClass = @p1 ORDER BY h.dateCreated DESC, h.tbCustomAttributeHistoryEntry_ID DESC", _relatedObjectId, _ownerClass);
        }

        public IList LoadCustomAttributeHistoryEntriesForRelatedObjectTemplateId(long _relatedObjectId, string _ownerClass, long _customAttributeTemplateId)
        {
            return LoadCollection<CustomAttributeHistoryEntry>("SELECT * FROM tbCustomAttributeHistoryEntry WHERE tbRelatedObjectID = @p0 AND ownerClass = @p1 AND changeText = @p2"
                                                               + " ORDER BY dateCreated DESC, tbCustomAttributeHistoryEntry_ID DESC", _relatedObjectId, _ownerClass, _customAttributeTemplateId.ToString());
        }

        /// <summary>
        /// The entries of the owner class and template written at or after the date.
        /// </summary>
        public IList LoadCustomAttributeHistoryEntriesByOwnerClassTemplateId(string _ownerClass, long _customAttributeTemplateId, DateTime _changeDate)
        {
            return LoadCollection<CustomAttributeHistoryEntry>("SELECT * FROM tbCustomAttributeHistoryEntry WHERE ownerClass = @p0 AND changeText = @p1 AND dateCreated >= @p2"
                                                               + " ORDER BY dateCreated DESC, tbCustomAttributeHistoryEntry_ID DESC", _ownerClass, _customAttributeTemplateId.ToString(), _changeDate);
        }

        public void Save(CustomAttributeHistoryEntry _customAttributeHistoryEntry)
        {
            SaveObject(_customAttributeHistoryEntry);
        }
    }
}
