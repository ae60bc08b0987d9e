/*
 * Keeps one static Microsoft.Extensions.Logging logger for driver supervisor messages and offers
 * channels and per-level static methods on top of it. RebuildChannel obtains that logger from
 * UnisonLog.DriverSupervisor. Before it runs, or if that call returns null, the static methods
 * write nothing and new channels wrap a null logger. Each static method opens a scope named after
 * the calling member, which the compiler supplies through CallerMemberName, and writes one entry
 * inside it.
 */
using System;
using System.Runtime.CompilerServices;
using Solrovia.Unison.Common.Logger.UnisonLogger;
using Solrovia.Unison.Common.Logging;
using Microsoft.Extensions.Logging;

namespace Solrovia.Unison.Common.Logger
{
    /// <summary>
    /// This helper class provides convenient static methods to log supervisor messages, scoped by the calling method name.
    /// </summary>
    internal static class SupervisorLog
    {
        /// <summary>
        /// Shared by all callers and replaced as a whole by RebuildChannel. Channels created
        /// earlier keep the logger they were given.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger logger;

        /// <summary>
        /// Returns a log channel without a title.
        /// </summary>
        public static ILogChannel Channel => new UnisonLogChannel(logger);

        /// <summary>
        /// Call this before logging. Each call swaps the logger for the given driver type name.
        /// </summary>
        internal static void RebuildChannel(string driverTypeName)
        {
            logger = UnisonLog.DriverSupervisor(driverTypeName);
        }

        internal static ILogChannel GetNamedChannel(string title)
        {
            return new UnisonLogChannel(logger, title);
        }

        internal static void Debug(string message, [CallerMemberName] string methodName = null)
        { 
            // The using statement accepts a null disposable, so when the logger is null the ?.
            // operators skip both the scope and the entry without throwing.
            using (logger?.BeginScope(methodName))
                logger?.LogDebug(message);
        }

        internal static void Debug(string message, Exception ex, [CallerMemberName] string methodName = "")
        {
            using (logger?.BeginScope(methodName))
                logger?.LogDebug(ex, message);
        }

        internal static void Info(string message, [CallerMemberName] string methodName = "")
        {
            using (logger?.BeginScope(methodName))
                logger?.LogInformation(message);
        }

        internal static void Info(string message, Exception ex, [CallerMemberName] string methodName = "")
        {
            using (logger?.BeginScope(methodName))
                logger?.LogInformation(ex, message);
        }

        internal static void Warning(string message, [CallerMemberName] string methodName = "")
        {
            using (logger?.BeginScope(methodName))
                logger?.LogWarning(message);
        }

        internal static void Warning(string message, Exception ex, [CallerMemberName] string methodName = "")
        {
            using (logger?.BeginScope(methodName))
                logger?.LogWarning(ex, message);
        }

        internal static void Error(string message, [CallerMemberName] string methodName = "")
        {
            using (logger?.BeginScope(methodName))
                logger?.LogError(message);
        }

        /// <summary>
        /// Passing the exception separately lets the logger record its details next to the message.
        /// </summary>
        internal static void Error(string message, Exception ex, [CallerMemberName] string methodName = "")
        {
            using (logger?.BeginScope(methodName))
                logger?.LogError(ex, message);
            
        }
    }

}
