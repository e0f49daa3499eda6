/*
 * Loads, saves and deletes remote system connections. The lookups by name and by mandator return
 * only enabled ones. The admin list returns a DataTable of the connections of the given mandators
 * except one connection type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class RemoteSystemConnectionDAO : AbstractDAO, IRemoteSystemConnectionDAO
    {
        public RemoteSystemConnection LoadById(long _id)
        {
            return LoadById<RemoteSystemConnection>(_id);
        }

        public RemoteSystemConnection LoadEnabledRemoteSystemConnectionByConnectionName(string _connectionName)
        {
            // A disabled connection is not found by name.
            return LoadSingle<RemoteSystemConnection>("SELECT * FROM tbRemoteSystemConnection WHERE remoteSystemConnectionName = @p0 AND enabled = true", _connectionName);
        }

        public void Save(RemoteSystemConnection _connection)
        {
            SaveObject(_connection);
        }

        public IList LoadAllRemoteSystemConnections()
        {
            throw new NotSupportedException();
        }

        public IList LoadEnabledRemoteSystemConnectionsByMandatorId(long _mandatorId)
        {
            // Ordered by display name.
            return LoadCollection<RemoteSystemConnection>("SELECT * FROM tbRemoteSystemConnection WHERE tbMandator_ID = @p0 AND enabled = true ORDER BY remoteSystemDisplayName", _mandatorId);
        }

        public void Delete(RemoteSystemConnection _connection)
        {
            DeleteObject(_connection);
        }

        /// <summary>
        /// The connections of the mandators except those of the connection type, with the
        /// mandator's business id.
        /// </summary>
        public DataTable LoadRemoteSystemConnectionsWithExcludedConnectionType(int _excludeConnectionType, List<int> _mandators, string _sortExpression, string _sortDirection)
        {
            // The inner query is wrapped as q so the ordering from CaseQueryFilter.OrderBy can
            // name any of its output columns, boMandatorId included, without an alias. An empty
            // mandator list makes ANY false and returns no rows.
            return Query("SELECT * FROM (SELECT rs.*, m.boMandatorId FROM tbRemoteSystemConnection rs LEFT JOIN tbMandator m ON m.tbMandator_ID = rs.tbMandator_ID"
                         + " WHERE rs.connectionType <> @p0 AND rs.tbMandator_ID = ANY(@p1)) q" + CaseQueryFilter.OrderBy(_sortExpression, _sortDirection, "remoteSystemDisplayName"),
                         _excludeConnectionType, _mandators.ToArray());
        }
    }
}
