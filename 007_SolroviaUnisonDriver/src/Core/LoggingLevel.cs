namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// Enumeration of the logging levels available for use
    /// </summary>
    public enum LoggingLevel
    {
        /// <summary>
        /// Used when the logging level is set to debug
        /// </summary>
        Debug = 0,

        /// <summary>
        /// Used when the logging level is set to info
        /// </summary>
        Info = 1,

        /// <summary>
        /// Used when the logging level is set to warning
        /// </summary>
        Warn = 2,

        /// <summary>
        /// Used when the logging level is set to error
        /// </summary>
        Error = 4
    }
}
