using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Logging
{
    /// <summary>
    /// Message to write to output
    /// </summary>
    public class DebugMessage
    {
        /// <summary>
        /// The source/category name
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// A key/value pair of properties/values that will be logged.
        /// </summary>
		public IReadOnlyDictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The source hostname
        /// </summary>
		public string SourceHostName { get; set; } = string.Empty;

        /// <summary>
        /// The source IP address
        /// </summary>
		public string SourceIP { get; set; } = string.Empty;

        /// <summary>
        /// The log message
        /// </summary>
		public string Message { get; set; }

        /// <summary>
        /// The LogLevel of the message.
        /// </summary>
		public LogLevel DebugLevel { get; set; }

        /// <summary>
        /// The time the message was logged.
        /// </summary>
        public DateTimeOffset TimeStamp { get; set; }

        /// <summary>
        /// Hierarchal scopes in current logging context. Scopes are a way of grouping the messages together.
        /// </summary>
        public IReadOnlyCollection<string> Scopes { get; set; } = new List<string>();

        /// <summary>
        /// Any exceptions that might be included as part of the log message.
        /// </summary>
        public string ExceptionString { get; set; } = string.Empty;

        /// <summary>
        /// File line format is "yyyy-MM-dd HH:mm:ss.fff LEVEL message", with the timestamp
        /// converted to local time. The level is padded to 8 characters so messages line up.
        /// Source, properties, scopes, host, IP and exception text are left out.
        /// </summary>
        public string ToFileString()
        {
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}",
                this.TimeStamp.ToLocalTime(),
                this.DebugLevel.ToUpperString(),
                this.Message);
        }
    }
}
