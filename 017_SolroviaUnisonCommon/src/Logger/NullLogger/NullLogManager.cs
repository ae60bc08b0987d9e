/*
 * Returns the same shared do-nothing logger for any category name and root node value.
 */
namespace Solrovia.Unison.Common.Logger.NullLogger
{
    internal class NullLogManager : ILogManager
    {
        private readonly ILogger _nullLogger = new NullLogger();
        public ILogger CreateLogger(string categoryName, int rootNodePk)
        {
            return _nullLogger;
        }
    }
}
