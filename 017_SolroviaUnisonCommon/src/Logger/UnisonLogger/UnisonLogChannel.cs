/*
 * Wraps a Microsoft.Extensions.Logging logger so that each message is written inside a scope
 * carrying this channel's title. Every method opens the scope, writes one entry at its level and
 * disposes the scope when the using block ends, so the title covers only that entry. A null logger
 * turns every call into a no-op. When a logger is present, the format overloads build the text
 * with string.Format, and a format that does not match its items throws FormatException to the
 * caller.
 */
using System;
using Microsoft.Extensions.Logging;

namespace Solrovia.Unison.Common.Logger.UnisonLogger
{
    internal class UnisonLogChannel : ILogChannel
    {
        private readonly Microsoft.Extensions.Logging.ILogger logger;

        /// <summary>
        /// Include title string on every message
        /// </summary>
        private readonly string title;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnisonLogChannel"/> class.
        /// </summary>
        /// <param name="logger">The logger that receives the messages.</param>
        /// <param name="title">The scope string used on each message for this instance.</param>
        public UnisonLogChannel(Microsoft.Extensions.Logging.ILogger logger, string title = null)
        {
            this.logger = logger;
            // A null title becomes an empty string, so BeginScope always receives a non-null
            // state. For example, SupervisorLog.Channel passes no title and gets an empty scope.
            this.title = title ?? string.Empty;
        }

        public void Debug(string message)
        {
            using (logger?.BeginScope(title))
                logger?.LogDebug(message);
        }

        public void Debug(string message, Exception exception)
        {
            using (logger?.BeginScope(title))
                logger?.LogDebug(exception, message);
        }

        public void Debug(string format, params object[] items)
        {
            // string.Format runs only when logger is non-null, because ?. also skips evaluating
            // the arguments. The formatted text is then passed as an already built message.
            using (logger?.BeginScope(title))
                logger?.LogDebug(string.Format(format, items));
        }

        public void Info(string message)
        {
            using (logger?.BeginScope(title))
                logger?.LogInformation(message);
        }

        public void Info(string message, Exception exception)
        {
            using (logger?.BeginScope(title))
                logger?.LogInformation(exception, message);
        }

        public void Info(string format, params object[] items)
        {
            using (logger?.BeginScope(title))
                logger?.LogInformation(string.Format(format, items));
        }

        public void Warning(string message)
        {
            using (logger?.BeginScope(title))
                logger?.LogWarning(message);
        }

        public void Warning(string message, Exception exception)
        {
            using (logger?.BeginScope(title))
                logger?.LogWarning(exception, message);
        }

        public void Warning(string format, params object[] items)
        {
            using (logger?.BeginScope(title))
                logger?.LogWarning(string.Format(format, items));
        }

        public void Error(string message)
        {
            using (logger?.BeginScope(title))
                logger?.LogError(message);
        }

        /// <summary>
        /// The exception is passed separately from the message, so the logger can record its
        /// details alongside it.
        /// </summary>
        public void Error(string message, Exception exception)
        {
            using(logger?.BeginScope(title))
                logger?.LogError(exception, message);
        }

        public void Error(string format, params object[] items)
        {
            using (logger?.BeginScope(title))
                logger?.LogError(string.Format(format, items));
        }
    }
}
