/*
 * Per-driver ILogger that creates its real logger from the log manager using the root node's name
 * and Pk. It hands that logger to LogSettingMonitor, then forwards every property and channel call
 * to it. Settings changed through either path therefore act on the same underlying logger.
 */
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Driver.Core.Drivers
{
	internal class DriverInstanceLogger : ILogger
	{
		private ILogger _loggerImplementation; 

		public DriverInstanceLogger(ILogManager logManager, LogSettingMonitor logSettingMonitor)
		{
			// Creation and registration happen once, since DriverServicesModule registers this
			// class as a single instance.
			_loggerImplementation = logManager.CreateLogger(logSettingMonitor.RootNodeName, logSettingMonitor.RootNodePk);
			logSettingMonitor.AddLogger(_loggerImplementation);
		}

		public string Name => _loggerImplementation.Name;
		public int RootNodePk => _loggerImplementation.RootNodePk;
		public bool Enabled
		{
			get { return _loggerImplementation.Enabled; }
			set { _loggerImplementation.Enabled = value; }
		}

		public bool LogToFile
		{
			get { return _loggerImplementation.LogToFile; }
			set { _loggerImplementation.LogToFile = value; }
		}

		public LogLevel MinimumLogLevel
		{
			get { return _loggerImplementation.MinimumLogLevel; }
			set { _loggerImplementation.MinimumLogLevel = value; }
		}

		public ILogChannel GetChannel()
		{
			return _loggerImplementation.GetChannel();
		}

		public ILogChannel GetChannel(string title)
		{
			return _loggerImplementation.GetChannel(title);
		}
	}
}
