/*
 * Extension methods on ILogger that attach scopes around log calls. GetScopedLogger wraps the
 * logger in a ScopedLogger, which reapplies a scope on every later call. BeginPropertyScope and
 * the WithCaller methods open a scope only for a bounded span. Each WithCaller method opens a
 * scope holding the calling member's name, writes at its level, and closes the scope when it
 * returns, so the name is attached to that one entry only.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Solrovia.Unison.Common.Logging
{
    public static class LoggerExtensions
    {
        /// <summary>
        /// The returned logger keeps loggingScope for its whole lifetime, and there is no scope
        /// handle to dispose.
        /// </summary>
        public static ILogger GetScopedLogger(this ILogger logger, string loggingScope)
        {
            return new ScopedLogger(logger, loggingScope);
        }

        /// <summary>
        /// Same as above, but the persistent scope is a one-entry dictionary, so scope-aware
        /// providers can show it as a named property rather than plain text.
        /// </summary>
        public static ILogger GetScopedLogger(this ILogger logger, string propertyName, object propertyValue)
        {
            return new ScopedLogger(logger, propertyName, propertyValue);
        }

        /// <summary>
        /// The one-entry dictionary is a key/value scope that applies until the returned handle is
        /// disposed, so the caller should wrap it in using.
        /// </summary>
        public static IDisposable BeginPropertyScope(this ILogger logger, string propertyName, object propertyValue)
        {
            return logger.BeginScope(new Dictionary<string, object> { [propertyName] = propertyValue });
        }

        public static void LogTraceWithCaller(this ILogger logger, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            // The compiler fills memberName with the caller's method or property name unless it is
            // passed explicitly. The using declaration disposes the scope at the end of this
            // method, after the entry is written.
            using var methodScope = logger.BeginScope(memberName);
            logger.LogTrace(message, args);
        }

        public static void LogTraceWithCaller(this ILogger logger, Exception ex, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogTrace(ex, message, args);
        }

        public static void LogDebugWithCaller(this ILogger logger, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogDebug(message, args);
        }

        public static void LogDebugWithCaller(this ILogger logger, Exception ex, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogDebug(ex, message, args);
        }

        public static void LogInformationWithCaller(this ILogger logger, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogInformation(message, args);
        }

        public static void LogInformationWithCaller(this ILogger logger, Exception ex, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogInformation(ex, message, args);
        }

        public static void LogWarningWithCaller(this ILogger logger, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogWarning(message, args);
        }

        public static void LogWarningWithCaller(this ILogger logger, Exception ex, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogWarning(ex, message, args);
        }

        public static void LogErrorWithCaller(this ILogger logger, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogError(message, args);
        }

        public static void LogErrorWithCaller(this ILogger logger, Exception ex, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogError(ex, message, args);
        }

        public static void LogCriticalWithCaller(this ILogger logger, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogCritical(message, args);
        }

        public static void LogCriticalWithCaller(this ILogger logger, Exception ex, string message, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            logger.LogCritical(ex, message, args);
        }

        public static void LogUnhandledException(this ILogger logger, Exception exception, string message = null, object[]? args = null, [CallerMemberName] string? memberName = null)
        {
            using var methodScope = logger.BeginScope(memberName);
            // Builds the text from the caller name plus the optional message. For example, called
            // from Start with message "Boot" it gives "An unhandled exception occured in <Start>.
            // Boot", and with no message the text ends after the full stop. args fill placeholders
            // in that text.
            logger.LogCritical(exception, $"An unhandled exception occured in <{memberName}>." + (message == null ? String.Empty : $" {message}"), args);
        }
    }
}
