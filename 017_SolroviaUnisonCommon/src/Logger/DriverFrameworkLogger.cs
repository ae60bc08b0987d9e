namespace Solrovia.Unison.Common.Logger
{
    /// <summary>
    /// Wraps the resolved logger with a Framework scope, to identifying Framework logging
    /// in a log
    /// </summary>
    internal class DriverFrameworkLogger : IDriverLogger
    {
        private readonly ILogger _logger;

        /// <param name="logger">The wrapped logger.</param>
        public DriverFrameworkLogger(ILogger logger)
        {
            _logger = logger;
        }

        public ILogChannel GetChannel(string title)
        {
            return _logger.GetChannel($"FRAMEWORK: {title}");
        }
    }
}
