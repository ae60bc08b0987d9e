/*
 * Builds a T-SQL BACKUP DATABASE command for the connection's database and runs it through the
 * SqlThread base. Create builds the object and returns the thread proxy. Name, Description and
 * Compression are read only when GetCommand assembles the statement, so set them before that runs.
 * GetCommand first tries to make sure the target folder exists on the server. It then escapes the
 * database name and file path and appends the optional clauses.
 */
using System;
using System.IO;

namespace WELNETEC.Sql
{
    /// <summary>
    /// Take a backup of an sql database to the specified filename
    /// </summary>
    public class SqlBackup : SqlThread
    {
        public string FileName
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public bool Compression
        {
            get;
            set;
        }

        /// <summary>
        /// Create a new backup thread
        /// </summary>
        /// <param name="strConnection">The database connection</param>
        /// <param name="strFile">The name of the file where to write the backup</param>
        /// <param name="pParent">The worker thread's parent</param>
        /// <returns>The backup worker thread</returns>
        public static SqlBackup Create(string strConnection, string strFile, WELNETEC.Threading.WorkerThread pParent = null, System.Data.SqlClient.SqlCredential credential = null)
        {
            // The result of GetThreadProxy is cast to SqlBackup, and callers get that proxy
            // instead of the object they just built.
            return (SqlBackup)(new SqlBackup(strConnection, strFile, pParent, credential)).GetThreadProxy();
        }

        protected SqlBackup(string strConnection, string strFile, WELNETEC.Threading.WorkerThread pParent = null, System.Data.SqlClient.SqlCredential credential = null)
            : base("Backup", strConnection, pParent, credential)
        {
            FileName = strFile;
            // Compression is on by default, but GetCommand adds it only when the server reports
            // that it supports backup compression.
            Compression = true;
        }

        protected override string GetCommand()
        {
            try
            {
                // Any exception while checking for or creating the backup folder is caught and
                // ignored, so the command is built anyway.
                if (!SqlTool.FolderExists(Connection, Path.GetDirectoryName(FileName), Credential))
                {
                    SqlTool.CreateFolder(Connection, Path.GetDirectoryName(FileName), Credential);
                }
            }
            catch (Exception)
            {
            }

            var databaseName = SqlTool.GetDatabaseName(Connection);
            // Escaping keeps each value inside its delimiters: a file named o'neil.bak becomes
            // DISK='...o''neil.bak', and a database named A]B becomes [A]]B].
            var strSql = string.Format("BACKUP DATABASE [{0}] TO DISK='{1}' WITH INIT, FORMAT, STATS=1",
                databaseName == null ? null : databaseName.Replace("]", "]]"),
                FileName == null ? null : FileName.Replace("'", "''"));

            try
            {
                if (Compression && SqlTool.SupportsBackupCompression(Connection, Credential))
                {
                    strSql += ", COMPRESSION";
                }
            }
            catch (Exception)
            {
            }

            if (Name != null)
            {
                strSql += string.Format(", NAME='{0}'", Name.Replace("'", "''"));
            }

            if (Description != null)
            {
                strSql += string.Format(", DESCRIPTION='{0}'", Description.Replace("'", "''"));
            }

            return strSql;
        }
    }
}
