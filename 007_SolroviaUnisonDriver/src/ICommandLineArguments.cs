/*
 * Read-only view of the driver's startup settings: raw arguments, requested culture, main database
 * connection string, server and parent process identifiers, and flags for info, app and setup
 * requests and their setup options.
 */
using System.Globalization;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Important Driver flags are gathered here.
    /// </summary>
    public interface ICommandLineArguments
    {
        string[] Arugments { get; }

        CultureInfo RequestedCulture { get; }

        string MainDbConnectionString { get; }

        bool ValidateConfigurations { get; }

        int ServerPk { get; }

        int ParentProcessId { get; }

        bool IsInfoRequest { get; }

        bool IsAppRequest { get;}

        bool IsSetupRequest { get; }

        bool ForceSetup { get; }

        bool SetupStoredProceduresOnly { get; }
    }
}
