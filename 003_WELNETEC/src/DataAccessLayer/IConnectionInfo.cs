using System.Data.SqlClient;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Interface for connection specific information.
    /// </summary>
    public interface IConnectionInfo
    {
        /// <summary>
        /// Connection string for the main database; the log database has its own string and
        /// credential.
        /// </summary>
        string MainConnectionString { get; }

        SqlCredential MainCredential { get; }

        string LogConnectionString { get; }

        SqlCredential LogCredential { get; }

        /// <summary>
        /// Checks that the connection info is valid, otherwise throws an exception.
        /// </summary>
        void EnsureValid();

        /// <summary>
        /// Returns the credential used for a log session on the named database.
        /// </summary>
        SqlCredential GetLogSessionCredential(string dbName);
    }
}
