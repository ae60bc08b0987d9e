/*
 * An ILogger decorator that adds scopes to every entry written through it. Scopes given to the
 * constructors are kept in fixedScopes, and scopes opened with BeginScope go to a scope provider
 * owned by this logger. On each Log call both sets are opened on the inner logger, the entry is
 * written, and they are closed again. Unison-specific members are forwarded to the inner logger
 * when it implements IUnisonLogger.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Logging
{
    public class ScopedLogger : IUnisonLogger
    {
        /// <summary>
        /// Every constructor except the first uses this default, and the first replaces it with the
        /// given provider.
        /// </summary>
        private readonly IExternalScopeProvider externalScopeProvider = new LoggerExternalScopeProvider();
        private readonly List<object> fixedScopes = new List<object>();
        private readonly ILogger logger;

        public ScopedLogger(ILogger logger, IExternalScopeProvider externalScopeProvider)
        {
            this.logger = logger;
            this.externalScopeProvider = externalScopeProvider;
        }

        /// <summary>
        /// The scope is stored on this logger and replayed on every Log call, so it lasts as long as this logger.
        /// </summary>
        public ScopedLogger(ILogger logger, string loggingScope)
        {
            this.logger = logger;
            fixedScopes.Add(loggingScope);
        }

        public ScopedLogger(ILogger logger, List<string> loggingScopes)
        {
            this.logger = logger;
            loggingScopes.ForEach(loggingScope =>
            {
                fixedScopes.Add(loggingScope);
            });
        }

        public ScopedLogger(ILogger logger, string propertyName, object propertyValue)
        {
            this.logger = logger;
            fixedScopes.Add(new Dictionary<string, object> { [propertyName] = propertyValue });
        }

        public IDisposable BeginScope<TState>(TState state) where TState : notnull
        {
            // The scope is pushed here, not on the inner logger, so it reaches only entries logged
            // through this instance until the handle is disposed.
            return externalScopeProvider.Push(state);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return logger.IsEnabled(logLevel);
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            var scopes = new List<IDisposable>();
            fixedScopes.ForEach(fixedScope => scopes.Add(logger.BeginScope(fixedScope)));
            // Provider scopes are opened after the fixed ones, in the order the provider reports
            // them.
            externalScopeProvider?.ForEachScope((logScope, scopedLogger) =>
            {
                scopes.Add(scopedLogger.BeginScope(logScope)); 
            }, logger);

            logger.Log(logLevel, eventId, state, exception, formatter);

            // Disposing in reverse closes the innermost scope first, matching the stack order in
            // which the scopes were opened.
            scopes.Reverse();
            scopes.ForEach(s => s.Dispose());
        }

        /// <summary>
        /// Falls back to an empty name when the inner logger is not an IUnisonLogger, and
        /// CategoryType falls back to UnisonLogCategory.Null.
        /// </summary>
        public string CategoryName => (logger as IUnisonLogger)?.CategoryName ?? String.Empty;

        public UnisonLogCategory CategoryType => (logger as IUnisonLogger)?.CategoryType ?? UnisonLogCategory.Null;

        public IUnisonLogger? Configure(Action<UnisonLogFilterSettings> filterSettings)
        {
            return (logger as IUnisonLogger)?.Configure(filterSettings);
        }

        public IUnisonLogger? CreateSubCategory(string subCategoryName)
        {
            return (logger as IUnisonLogger)?.CreateSubCategory(subCategoryName);
        }

        public bool TryGetConfiguration(out UnisonLogFilterSettings? filterSettings)
        {
            if(logger is IUnisonLogger unisonLogger)
                return unisonLogger.TryGetConfiguration(out filterSettings);
            
            filterSettings = default;
            return false;
        }
    }
}
