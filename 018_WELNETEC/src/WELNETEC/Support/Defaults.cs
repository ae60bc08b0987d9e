using System;

namespace WELNETEC.Support
{
    /// <summary>
    /// Connection strings used until the server's connection is configured: this machine's SQL
    /// Server with Windows authentication.
    /// </summary>
    public static class Defaults
    {
        public static string DefaultUnisonServerUnisonMain => $"Data Source={Environment.MachineName};Initial Catalog=UnisonMain;Integrated Security=True";

        public static string DefaultUnisonServerUnisonLog => $"Data Source={Environment.MachineName};Initial Catalog=UnisonLog;Integrated Security=True";
    }
}
