using Microsoft.Extensions.Logging;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Logging
{
    public static class LogLevelExtensions
    {
        /// <summary>
        /// Get nicely formatted LogLevel string.
        /// <remarks>The output of this method is always padded to 8 characters.</remarks>
        /// </summary>
        public static string ToUpperString(this LogLevel logLevel)
        {
            // Information is special-cased because its name has 11 characters and PadRight never
            // truncates. "INFO" keeps the 8-character width.
            return logLevel switch
            {
                LogLevel.Information => "INFO    ",
                _ => logLevel.ToString().PadRight(8).ToUpper()
            };
        }

        /// <summary>
        /// Convert LogLevel to DebugLevel
        /// </summary>
        public static DebugLevel ToDebugLevel(this LogLevel logLevel)
        {
            // A direct numeric cast relies on DebugLevel sharing values with LogLevel. A value
            // with no matching member passes through as an undefined enum value rather than
            // failing.
            return (DebugLevel)logLevel;
        }

        /// <summary>
        /// Get nicely formatted DebugLevel string.
        /// <remarks>The output of this method is always padded to 8 characters.</remarks>
        /// </summary>
        public static string ToUpperString(this DebugLevel debugLevel)
        {
            // PadRight only pads; a name longer than 8 characters comes through at full length.
            return debugLevel.ToString().PadRight(8).ToUpper();
        }

        /// <summary>
        /// Convert DebugLevel to LogLevel
        /// </summary>
        public static LogLevel ToLogLevel(this DebugLevel debugLevel)
        {
            return (LogLevel)debugLevel;
        }
    }
}
