using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Solrovia.Unison.Common.FileSystem
{
    /// <summary>
    /// Accessing folder paths of files and directories used in UNISON
    /// </summary>
    public static class UnisonFileSystem
    {
        /// <summary>
        /// Company name artifact, used to compose file and folder paths.
        /// </summary>
        public const string CompanyFolderName     = "Solrovia";

        /// <summary>
        /// Product name artifact, used to compose file and folder paths.
        /// </summary>
        public const string ProductFolderName     = "Unison";

        /// <summary>
        /// Name of log folder path used in <see cref="GetLogsFolderPath()"/> to compose folder that holds log files.
        /// </summary>
        public const string LogsFolderName        = "Logs";

        /// <summary>
        /// Name of Unison client process. If process name begins with <see cref="UnisonClientAssemblyName"/>, 
        /// it identify the process as a Unison Client. Client server have persistent data in different folder.
        /// </summary>
        public const string UnisonClientAssemblyName    = "Solrovia.Unison.Client";

        /// <summary>
        /// Gets a path of folder that is supposed to be used by the Unison as destination of log files.
        /// </summary>
        /// <returns></returns>
        public static string GetLogsFolderPath()
        {
            // Client processes log per user under LocalApplicationData; all others log under
            // CommonApplicationData, shared by the machine. Both paths end in
            // CompanyFolderName/ProductFolderName/Logs.
            var logFilePath = IsClientComponent()
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyFolderName, ProductFolderName, LogsFolderName)
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyFolderName, ProductFolderName, LogsFolderName);

            // Created whenever missing, including parent folders, so callers can write straight
            // into the returned path.
            if (!Directory.Exists(logFilePath))
                Directory.CreateDirectory(logFilePath);

            return logFilePath;
        }

        /// <summary>
        /// Obsolete! Supports downgrade versions prior to completion of the ADO1306 task.
        /// </summary>
        /// <returns></returns>
        public static string GetLegacyLogsFolderPath()
        {
            // Walks upward from the executing assembly's folder to the first ancestor that has
            // both a Drivers and a Client subfolder, and returns its Logs subfolder. The drive
            // root itself is never examined. If nothing matches, the relative "Logs\" is returned.
            var startDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var currentDir = startDir;
            var logDirSubPath = $"{LogsFolderName}\\";
            var rootDir = Path.GetPathRoot(startDir);
            while (currentDir != null && !currentDir.Equals(rootDir))
            {
                var subDirs = Directory.GetDirectories(currentDir);
                if (subDirs.Any(x => (new DirectoryInfo(x).Name.Equals("Drivers"))))
                {
                    if (subDirs.Any(x => (new DirectoryInfo(x).Name.Equals("Client"))))
                    {
                        return Path.Combine(currentDir, logDirSubPath);
                    }
                }
                currentDir = Directory.GetParent(currentDir).FullName;
            }
            return logDirSubPath;
        }

        /// <summary>
        /// Checks whether the process is the Unison Client (by examining the assembly name).
        /// </summary>
        /// <returns></returns>
        private static bool? IsClient { get; set; } = null;
        /// <summary>
        /// Cached after the first call. With no entry assembly the result is false.
        /// </summary>
        private static bool IsClientComponent()
        {
            if (IsClient.HasValue)
                return IsClient.Value;
#nullable disable
            return !(IsClient = Assembly.GetEntryAssembly()?.FullName.StartsWith(UnisonFileSystem.UnisonClientAssemblyName) ?? false).Value 
                ? false 
                : true;
#nullable restore
        }
    }
}
