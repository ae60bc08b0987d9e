/*
 * Adapts a driver-instance logger, obtained from UnisonLog.DriverInstance for a name and root
 * node, to this library's ILogger. LogToFile and MinimumLogLevel read and change that logger's
 * configuration only when it implements IUnisonLogger. Otherwise reads return false or
 * LogLevel.None and writes do nothing.
 */
using Microsoft.Extensions.Logging;
using Solrovia.Unison.Common.Logging;
using ILogger = Solrovia.Unison.Common.Logger.ILogger;

namespace Solrovia.Unison.Common.Logger.UnisonLogger
{
    internal class UnisonLogLogger : ILogger
    {
        private Microsoft.Extensions.Logging.ILogger logger;

        public UnisonLogLogger(string name, int rootNodePk)
        {
            logger = UnisonLog.DriverInstance(name, rootNodePk);
            Name = name;
            RootNodePk = rootNodePk;
        }

        public int RootNodePk { get; }
        public string Name { get; }

        /// <summary>
        /// Enabled is only stored here, and nothing in this class reads it.
        /// </summary>
        public bool Enabled { get; set; }
        public bool LogToFile { 
            get => logger is IUnisonLogger unisonLogger && unisonLogger.TryGetConfiguration(out var config)  && config.LogToFile;
            set => (logger as IUnisonLogger)?.Configure(c => c.LogToFile = value);
        }

        public LogLevel MinimumLogLevel
        {
            // The cast maps between the two LogLevel enums by numeric value, so their member
            // values must line up.
            get => logger is IUnisonLogger unisonLogger && unisonLogger.TryGetConfiguration(out var config) ? (LogLevel)config.LogLevel : LogLevel.None;
            set => (logger as IUnisonLogger)?.Configure(c => c.LogLevel = (Microsoft.Extensions.Logging.LogLevel)value);
        }
        
        public ILogChannel GetChannel()
        {
            return GetChannel(string.Empty);
        }

        public ILogChannel GetChannel(string title)
        {
            return new UnisonLogChannel(logger, title);
        }
    }
}
