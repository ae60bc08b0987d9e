/*
 * Builds a T-SQL script that restores the connection's database from a backup file, on top of its
 * current files. GetCommand first opens a SqlDatabase on the same connection to read the logical
 * data and log names stored in the backup. It also reads the physical paths of the current
 * database's files. It combines the two with MOVE clauses so the restored files replace the
 * existing ones in place. The script switches to master and holds the database in single-user mode
 * during the restore, then returns it to multi-user.
 */
using System;
using System.Data.SqlClient;

namespace WELNETEC.Sql
{
    /// <summary>
    /// Restore an sql database from the specified backup file
    /// </summary>
    public class SqlRestoreThread : SqlThread
    {
        public string FileName
        {
            get;
            private set;
        }

        /// <summary>
        /// Create a new restore thread
        /// </summary>
        /// <param name="strConnection">The database connection</param>
        /// <param name="strFile">The name of the backup file to restore from</param>
        /// <param name="pParent">The worker thread's parent</param>
        /// <returns>The restore worker thread</returns>
        public static SqlRestoreThread Create(string strConnection, string strFile, WELNETEC.Threading.WorkerThread pParent = null, System.Data.SqlClient.SqlCredential credential = null)
        {
            return (SqlRestoreThread)(new SqlRestoreThread(strConnection, strFile, pParent, credential)).GetThreadProxy();
        }

        protected SqlRestoreThread(string strConnection, string strFile, WELNETEC.Threading.WorkerThread pParent = null, System.Data.SqlClient.SqlCredential credential = null)
            : base("Restore", strConnection, pParent, credential)
        {
            FileName = strFile;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a T-SQL string literal; null stays
        /// null, and string.Format writes it as empty text.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        protected override string GetCommand()
        {
            string dataMdfName = null;
            string logLdfName = null;

            string dataPath = null;
            string logPath = null;

            using (var database = new SqlDatabase(Connection, Credential))
            {
                string sql = string.Format("RESTORE FILELISTONLY FROM DISK='{0}'", Quote(FileName));
                using (SqlDataReader dr = database.Select(sql))
                {
                    // If the backup lists several files of one type, the last row read wins, so
                    // only one data file and one log file get a MOVE clause.
                    while (dr.Read())
                    {
                        var type = Convert.ToString(dr["Type"]);
                        var logicalName = (string)dr["LogicalName"];

                        if (type == "D")
                        {
                            dataMdfName = logicalName;
                        }
                        else if (type == "L")
                        {
                            logLdfName = logicalName;
                        }
                    }
                }

                // This query runs against the connection's current database and gives the paths
                // the restored files are moved onto.
                sql = "SELECT type_desc, physical_name FROM sys.database_files";
                using (SqlDataReader dr = database.Select(sql))
                {
                    while (dr.Read())
                    {
                        var type = Convert.ToString(dr["type_desc"]);
                        var physicalName = (string)dr["physical_name"];

                        if (type == "ROWS")
                        {
                            dataPath = physicalName;
                        }
                        else if (type == "LOG")
                        {
                            logPath = physicalName;
                        }
                    }
                }
            }

            var databaseName = SqlTool.GetDatabaseName(Connection);

            // Example: backup logical names Db and Db_log with current files D:\Data\Db.mdf and
            // D:\Data\Db_log.ldf give MOVE 'Db' TO 'D:\Data\Db.mdf', MOVE 'Db_log' TO
            // 'D:\Data\Db_log.ldf'; REPLACE lets the restore overwrite the existing database.
            return string.Format(@"
USE [master];
ALTER DATABASE [{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;
RESTORE DATABASE [{0}] FROM DISK='{1}' WITH STATS=1, REPLACE, MOVE '{2}' TO '{3}', MOVE '{4}' TO '{5}';
ALTER DATABASE [{0}] SET MULTI_USER WITH ROLLBACK IMMEDIATE;
", databaseName == null ? null : databaseName.Replace("]", "]]"), Quote(FileName), Quote(dataMdfName), Quote(dataPath), Quote(logLdfName), Quote(logPath));
        }
    }
}
