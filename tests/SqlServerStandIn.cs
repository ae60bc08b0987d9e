/*
 * Gives one test its own database server process: the constructor writes the given rows to a
 * temporary folder, starts the Python script with that file, reads its first output line to learn
 * the port, and builds the connection string that Rows uses. Dispose stops the process and deletes
 * the folder.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// The main database for one test: stubs/sqlserver/sqlserver.py started on a free port of this
    /// machine with a new database, holding main.sql's tables and the rows given.
    /// </summary>
    internal sealed class SqlServerStandIn : IDisposable
    {
        private readonly Process _process;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));

        public readonly string ConnectionString;

        public SqlServerStandIn(string rows = "")
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the build output folder until the script is found; at a drive root
            // GetDirectoryName gives null, and Path.Combine then throws.
            while (!File.Exists(Path.Combine(root, "stubs", "sqlserver", "sqlserver.py")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            Directory.CreateDirectory(_folder);
            var rowsFile = Path.Combine(_folder, "rows.sql");
            File.WriteAllText(rowsFile, rows);
            var script = Path.Combine(root, "stubs", "sqlserver", "sqlserver.py");
            _process = Process.Start(new ProcessStartInfo("python3",
                $"\"{script}\" --port 0 --db \"{Path.Combine(_folder, "main.sqlite")}\" --load \"{rowsFile}\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
            // Read alongside standard output so a full error pipe cannot stall the child, and so
            // its text can go into the exception.
            var error = _process.StandardError.ReadToEndAsync();
            var line = _process.StandardOutput.ReadLineAsync();
            // A null line means standard output closed first; Dispose runs before error.Result so
            // the error stream closes and that read can end.
            if (!line.Wait(TimeSpan.FromMinutes(2)) || line.Result == null)
            {
                Dispose();
                throw new InvalidOperationException("The SQL Server stand-in did not start: " + error.Result);
            }
            // A line ending in ":51234" gives port 51234.
            var port = line.Result.Substring(line.Result.LastIndexOf(':') + 1);
            // Pooling=false makes each closed connection really disconnect instead of staying
            // pooled.
            ConnectionString = $"Data Source=127.0.0.1,{port};Initial Catalog=Unison;User ID=sa;Password=standin;Pooling=false";
        }

        /// <summary>The rows a query gives, each as its column values.</summary>
        public List<object[]> Rows(string sql, params SqlParameter[] parameters)
        {
            var rows = new List<object[]>();
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows;
        }

        public void Dispose()
        {
            if (!_process.HasExited)
                _process.Kill();
            // The process must have exited before its folder, holding the database file, is
            // deleted.
            _process.WaitForExit();
            _process.Dispose();
            Directory.Delete(_folder, true);
        }
    }
}
