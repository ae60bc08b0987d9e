/*
 * Logger that discards everything. Both GetChannel overloads return one shared silent channel, and
 * WillLog returns false for every level.
 */
namespace Solrovia.Unison.Common.Logger.NullLogger
{
    internal class NullLogger : ILogger
    {
        private readonly NullLogChannel _nullChannel = new NullLogChannel();

        public string Id => "Null Logger";
        public string Name { get => "Null Logger"; set { } }
        /// <summary>
        /// The setters are empty, so reading a property back always yields its fixed value,
        /// whatever was assigned.
        /// </summary>
        public int RootNodePk { get => 0; set { } }

        public bool Enabled { get => false; set { } }
        public bool LogToFile { get => false; set { } }

        public LogLevel MinimumLogLevel { get => LogLevel.Debug; set { } }

        public ILogChannel GetChannel(string title)
        {
            return _nullChannel;
        }

        public ILogChannel GetChannel()
        {
            return _nullChannel;
        }

        public bool WillLog(LogLevel targetLevel)
        {
            return false;
        }
    }
}
