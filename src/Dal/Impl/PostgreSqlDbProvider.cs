using System.Data;
using Npgsql;
using Spring.Data.Common;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// Npgsql connections and parameters for the persistence template; the connection string is
    /// set in Config/persistence.xml.
    /// </summary>
    public class PostgreSqlDbProvider : IDbProvider
    {
        public string ConnectionString { get; set; }

        public IDbConnection CreateConnection()
        {
            return new NpgsqlConnection(ConnectionString);
        }

        public IDbDataParameter CreateParameter()
        {
            return new NpgsqlParameter();
        }
    }
}
