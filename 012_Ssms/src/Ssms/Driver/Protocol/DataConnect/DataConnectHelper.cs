/*
 * Builds a card importer and a card-number reader that share one database context, and moves
 * cardholder JPG photos to and from network shares. Each photo transfer opens a Windows network
 * connection to the share with the configured credentials, does a single file write or read, and
 * cancels that connection in a finally block. Export writes into the import folder under a
 * caller-given name, and import reads from the export folder by cardholder ID. The connection
 * helper keeps no state, so the path given to Disconnect must match the path given to Connect.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using SSMS.Driver.Protocol.DataConnect.Import;
using SSMS.Driver.Protocol.DataConnect.Infrastructure;
using SSMS.Driver.Protocol.DataConnect.Read;

namespace SSMS.Driver.Protocol.DataConnect
{
    public sealed class DataConnectHelper
    {
        public IDataConnectImporter Importer { get; }
        public IDataConnectReader Reader { get; }

        public DataConnectSettings Settings { get; }

        public DataConnectHelper(DataConnectSettings settings)
        {
            Settings = settings;
            // One context instance is passed to both the importer and the reader, so both work
            // against the same connection string.
            var ctx = new DataConnectContext(settings.ConnectionString);
            Importer = new CardImportService(ctx, settings);
            Reader = new CardNumberReader(ctx, settings.CardNumberFieldId);
        }

        /// <summary>
        /// Exports a cardholder photo (JPG) to the configured shared import folder.
        /// </summary>
        public async Task<string> ExportImageAsync(
            byte[] fileBytes,
            string fileName,
            bool overwrite = true,
            CancellationToken cancellationToken = default)
        {
            if (fileBytes == null || fileBytes.Length == 0)
                throw new ArgumentException("File bytes cannot be null or empty.", nameof(fileBytes));
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentException("File name is required.", nameof(fileName));

            // Example: "1234" becomes "1234.jpg", while "A.JPG" is kept as it is because the check
            // ignores case.
            if (!fileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase))
                fileName += ".jpg";

            var fullPath = Path.Combine(Settings.SharedFolderPathImport, fileName);

            // Create replaces an existing file, while CreateNew throws an IOException if the file
            // is already there.
            var mode = overwrite ? FileMode.Create : FileMode.CreateNew;

            try
            {
                // Any connection already open to the share is cancelled first, so the Connect that
                // follows starts with none.
                NetworkDriveConnectionHelper.Disconnect(Settings.SharedFolderPathImport);

                NetworkDriveConnectionHelper.Connect(
                    Settings.SharedFolderPathImport,
                    Settings.SharedFolderUsername,
                    Settings.SharedFolderPassword);

                using (var fileStream = new FileStream(
                    fullPath,
                    mode,
                    FileAccess.Write,
                    FileShare.None,
                    bufferSize: 81920,
                    useAsync: true))
                {
                    // The whole photo is written in one call and flushed before the stream is
                    // disposed.
                    await fileStream.WriteAsync(fileBytes, 0, fileBytes.Length, cancellationToken);
                    await fileStream.FlushAsync(cancellationToken);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs after success, cancellation or failure, so the share connection is released
                // each time; the catch above only rethrows.
                NetworkDriveConnectionHelper.Disconnect(Settings.SharedFolderPathImport);
            }

            return fullPath;
        }

        /// <summary>
        /// Imports a cardholder photo (JPG) from the configured shared export folder.
        /// </summary>
        public async Task<byte[]> ImportImageAsync(
            int cardHolderID,
            CancellationToken cancellationToken = default)
        {
            // The file name is the cardholder ID in decimal plus ".jpg", so ID 42 reads "42.jpg"
            // from the export folder.
            var sourcePath = Path.Combine(
                Settings.SharedFolderPathExport,
                $"{cardHolderID}.jpg");
            
            if (String.IsNullOrWhiteSpace(sourcePath))
                return null;

            try
            {
                NetworkDriveConnectionHelper.Connect(
                    Settings.SharedFolderPathExport,
                    Settings.SharedFolderUsername,
                    Settings.SharedFolderPassword);

                // A missing photo returns null instead of throwing, and the finally block still
                // disconnects.
                if (!File.Exists(sourcePath))
                    return null;

                using (var fileStream = new FileStream(
                    sourcePath,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read,
                    bufferSize: 81920,
                    useAsync: true))
                {
                    // The buffer is sized to the whole file. ReadAsync can return fewer bytes than
                    // requested, so the loop reads until the buffer is full or the stream ends.
                    // Any bytes not filled stay zero.
                    var buffer = new byte[fileStream.Length];
                    int read = 0;
                    while (read < buffer.Length)
                    {
                        var r = await fileStream.ReadAsync(buffer, read, buffer.Length - read, cancellationToken);
                        if (r == 0) break;
                        read += r;
                    }

                    return buffer;
                }
            }
            finally
            {
                NetworkDriveConnectionHelper.Disconnect(Settings.SharedFolderPathExport);
            }
        }
    }

    /// <summary>
    /// Wraps the Windows mpr.dll functions that add and cancel a connection to a network share.
    /// </summary>
    public static class NetworkDriveConnectionHelper
    {
        /// <summary>
        /// Sequential layout makes the field order match the native NETRESOURCE structure that is
        /// marshalled to WNetAddConnection2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class NetResource
        {
            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        [DllImport("mpr.dll")]
        private static extern int WNetAddConnection2(
            NetResource netResource,
            string password,
            string username,
            int flags);

        [DllImport("mpr.dll")]
        private static extern int WNetCancelConnection2(
            string name,
            int flags,
            bool force);

        public static void Connect(string networkPath, string username, string password)
        {
            // lpLocalName is left null, so the share is connected without mapping a drive letter.
            var net = new NetResource
            {
                dwScope = 0x00000002,       // RESOURCE_GLOBALNET
                dwType = 0x00000001,        // RESOURCETYPE_DISK
                dwDisplayType = 0x00000003, // RESOURCEDISPLAYTYPE_SHARE
                lpRemoteName = networkPath
            };

            // The native signature takes the password before the user name. Flags 0 means the
            // connection is not remembered for later logons.
            int result = WNetAddConnection2(net, password, username, 0);
            // Any non-zero Win32 result is raised as an IOException that carries the error code.
            if (result != 0)
            {
                throw new IOException("Error connecting to remote share. Code: " + result);
            }
        }

        public static void Disconnect(string networkPath)
        {
            // The force flag drops the connection even if files are open. The return code is
            // ignored, so disconnecting a share that is not connected does not throw.
            WNetCancelConnection2(networkPath, 0, true);
        }
    }
}
