using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Core;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Logger helpers that resolve from the driver context's container.
    /// </summary>
    public static class LoggerExtensions
    {
        /// <summary>
        /// Resolves <see cref="ILogger"/> that will be associated with this driver instance.
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> that defines the logger to resolve..</param>
        /// <returns>The <see cref="ILogger"/> associated with this driver instance.</returns>
        public static ILogger Log(this IDriverContext ctx)
        {
            // Returns whatever ILogger the container is set up to give, with no extra
            // registration.
            return ctx.Container.Resolve<ILogger>();
        }

        /// <summary>
        /// Resolves <see cref="ILogger"/>
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> that defines the logger to resolve..</param>
        /// <param name="logName">The name to give this <see cref="ILogger"/></param>
        /// <param name="rootNodePk">The Pk of the driver.</param>
        /// <returns>The <see cref="ILogger"/> associated with this driver instance.</returns>
        public static ILogger NamedLogger(this IDriverContext ctx, string logName, int rootNodePk)
        {
            // Creates a new logger on each call, so calling twice with the same name gives two
            // loggers, both monitored.
            var logManager = ctx.Container.Resolve<ILogManager>();
            var logger = logManager.CreateLogger(logName, rootNodePk);

            //need to register logger so log level changes can be applied.
            ctx.Container.Resolve<LogSettingMonitor>().AddLogger(logger);
            // The logger is registered with LogSettingMonitor before it is returned, so log level
            // changes reach it from the start.
            return logger;
        }

        /// <summary>
        /// Resolves all <see cref="ILogger"/> registered with the <see cref="LogSettingMonitor"/>.
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> that defines the logger to resolve..</param>
        /// <returns>A list of <see cref="ILogger"/></returns>
        public static IList<ILogger> GetLoggers(this IDriverContext ctx)
        {
            // Gives only loggers added to LogSettingMonitor, such as those made by NamedLogger.
            return ctx.Container.Resolve<LogSettingMonitor>().GetLoggers();
        }
    }
}
