/*
 * Reads driver options from the raw argument array. Presence checks match any argument that
 * contains the option text. Values are found by joining all arguments with spaces and splitting on
 * "--", so a value may span several arguments. Absent options fall back to the current thread
 * culture, to connection strings built from the server connection settings with credentials
 * embedded, or to the numbers 0 and -1.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using ConnectionTools = WELNETEC.Support.DatabaseConnection;

namespace Solrovia.Unison.Driver.Core.Shell
{
    internal class CommandLineArguments : ICommandLineArguments
    {
        private const string StrServerArg = "--ServerPK=";
        private const string StrMainDbArg = "--MainDB=";
        private const string StrLogDbArg = "--LogDB=";
        private const string StrSetupArg = "--setup";
        private const string StrForceArg = "--force";
        private const string StrLanguageArg = "--language=";
        private const string StrSingleThreaded = "--singlethreaded";
        private const string StrDebugSql = "--debugsql";
        private const string StrParentProcessArg = "--ParentProcess=";
        private const string StrAbout = "--about";
        private const string StrInfo = "--driverinfo";
        private const string StrSprocsOnly = "--sprocsonly";
        private const string StrValidateConfig = "--validate";

        private readonly string[] _args;

        public CommandLineArguments(string[] args)
        {
            _args = args;
        }

        public string[] Arugments => _args;

        /// <summary>
        /// Without --language= the current thread culture is returned. Otherwise the text after it
        /// must be a culture name that GetCultureInfo accepts.
        /// </summary>
        public CultureInfo RequestedCulture
        {
            get
            {
                if (!ContainsCommandLineArgument(StrLanguageArg))
                {
                    return Thread.CurrentThread.CurrentCulture;
                }
                return CultureInfo.GetCultureInfo(GetCommandLineArgumentValue(StrLanguageArg));
            }
        }

        /// <summary>
        /// --MainDB= wins when present. Otherwise the main connection string without user and
        /// password is combined with the stored main credential.
        /// </summary>
        public string MainDbConnectionString
        {
            get
            {
                if (!ContainsCommandLineArgument(StrMainDbArg))
                {
                    var serverConnectionInfo = ConnectionTools.DatabaseConnection.GetServerConnection();
                    return ConnectionTools.LegacyTools.EmbedCredentialInConnectionString(
                        serverConnectionInfo.MainConnectionStringWithoutUserAndPassword,
                        ConnectionTools.DatabaseConnection.GetServerConnection().MainConnectionCredential);
                }

                return GetCommandLineArgumentValue(StrMainDbArg);
            }
        }

        public bool ValidateConfigurations => ContainsCommandLineArgument(StrValidateConfig);

        /// <summary>
        /// 0 means no --ServerPK= was given. A value that is not an integer makes Convert.ToInt32
        /// throw.
        /// </summary>
        public int ServerPk
        {
            get
            {
                if (!ContainsCommandLineArgument(StrServerArg))
                {
                    return 0;
                }

                return Convert.ToInt32(GetCommandLineArgumentValue(StrServerArg));
            }
        }

        /// <summary>
        /// -1 means no parent process was given.
        /// </summary>
        public int ParentProcessId
        {
            get
            {
                if (!ContainsCommandLineArgument(StrParentProcessArg))
                {
                    return -1;
                }

                return Convert.ToInt32(GetCommandLineArgumentValue(StrParentProcessArg));
            }
        }

        public bool IsInfoRequest => ContainsCommandLineArgument(StrInfo);
        /// <summary>
        /// An empty argument array counts as an app request, so starting with no arguments opens
        /// the interactive shell.
        /// </summary>
        public bool IsAppRequest => _args.Length < 1 || ContainsCommandLineArgument(StrAbout);
        public bool IsSetupRequest => ContainsCommandLineArgument(StrSetupArg);
        public bool ForceSetup => ContainsCommandLineArgument(StrForceArg);

        public bool SetupStoredProceduresOnly => ContainsCommandLineArgument(StrSprocsOnly);

        public bool DoLogSql()
        {
            return ContainsCommandLineArgument(StrDebugSql);
        }

        public string ReadLogDb()
        {
            if (ContainsCommandLineArgument(StrLogDbArg))
            {
                return GetCommandLineArgumentValue(StrLogDbArg);
            }

            var serverConnectionInfo = ConnectionTools.DatabaseConnection.GetServerConnection();
            return ConnectionTools.LegacyTools.EmbedCredentialInConnectionString(
                serverConnectionInfo.LogConnectionStringWithoutUserAndPassword,
                ConnectionTools.DatabaseConnection.GetServerConnection().LogConnectionCredential);
        }

        public bool DoRunSingleThread()
        {
            return ContainsCommandLineArgument(StrSingleThreaded);
        }

        /// <summary>
        /// Matches by substring, not equality. For example "--forceful" also satisfies the check
        /// for "--force".
        /// </summary>
        private bool ContainsCommandLineArgument(string strArgument)
        {
            foreach (var option in _args)
            {
                if (option.Contains(strArgument))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Example: for args "--ServerPK=12" and "--MainDB=Data Source=x", the joined text
        /// "--ServerPK=12 --MainDB=Data Source=x " splits into "ServerPK=12 " and "MainDB=Data
        /// Source=x ". For key "ServerPK=", the result is "12". Throws if no piece contains the
        /// key.
        /// </summary>
        private string GetCommandLineArgumentValue(string strArgument)
        {
            var delimiters = new[] { "--" };
            var strAllArgs = GetCommandLineString().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            strArgument = strArgument.Remove(0, 2); // Remove '--' delimiters
            foreach (var argument in strAllArgs)
            {
                if (argument.Contains(strArgument))
                {
                    // The value is taken from just past the key's length, so the key has to start
                    // the piece. Only trailing spaces from the joining step are trimmed.
                    return argument.Substring(strArgument.Length).TrimEnd(' ');
                }
            }

            throw new Exception($"Missing argument '{strArgument}'");
        }

        private string GetCommandLineString()
        {
            var sb = new StringBuilder();
            foreach (var strArg in _args)
            {
                sb.Append($"{strArg} ");
            }

            return sb.ToString();
        }
    }
}
