using System.Collections.Concurrent;

namespace Solrovia.Unison.Common.Logger.UnisonLogger
{
    /// <summary>
    /// Caches one logger per category name, so repeated requests share one instance. The rootNodePk
    /// from the first request for a name is the one kept, and later requests with another value get
    /// the existing logger. If two callers race, the update delegate returns the stored logger
    /// unchanged, so both receive the same instance.
    /// </summary>
    internal class UnisonLogManager : ILogManager
    {
        private readonly ConcurrentDictionary<string, ILogger> loggers = new ConcurrentDictionary<string, ILogger>();
        
        /// <inheritdoc />
        public ILogger CreateLogger(string categoryName, int rootNodePk)
        {
            if (loggers.TryGetValue(categoryName, out var logger))
                return logger;

            return loggers.AddOrUpdate(categoryName, key => AddLoggerFactory(key, rootNodePk), UpdateLoggerFactory);
        }

        private ILogger AddLoggerFactory(string categoryName, int rootNodePk)
        {
            return new UnisonLogLogger(categoryName, rootNodePk);
        }

        private ILogger UpdateLoggerFactory(string categoryName, ILogger logger)
        {
            return logger;
        }
    }
}
