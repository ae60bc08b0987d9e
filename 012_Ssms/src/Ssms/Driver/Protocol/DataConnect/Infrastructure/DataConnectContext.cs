/*
 * Holds a connection string and an optional SqlCredential, and each call to Open builds a new
 * SqlDatabase from them. Callers own what Open returns and dispose it, as the readers do with
 * using blocks.
 */
using WELNETEC.Sql;
using System.Data.SqlClient;

namespace SSMS.Driver.Protocol.DataConnect.Infrastructure
{
    public sealed class DataConnectContext
    {
        private readonly string _connectionString;
        private readonly SqlCredential _credential;

        public DataConnectContext(
          string connectionString,
          SqlCredential credential = null)
        {
            _connectionString = connectionString;
            _credential = credential;
        }

        internal SqlDatabase Open()
        {
            return new SqlDatabase(_connectionString, _credential);
        }
    }
}
