/*
 * Keeps a name-keyed set of loggers matched to the root node's device enabled flag, debug level
 * and log-to-file flag. It subscribes to table changes on Device and Node. Each notification
 * reloads the root node and acts only when the node or device version differs from the last one
 * seen. It then pushes the settings to every logger and renames loggers that carry the old root
 * node name. The two version fields are the shared state that decides whether a change is new.
 */
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Core
{
    using Node = Solrovia.Unison.Model.Entities.Node;
    /// <summary>
    /// This monitor keeps the registered loggers in line with the root node's
    /// Device.Enabled, Device.DebugLevel and Device.DebugToFile settings
    /// </summary>
    internal class LogSettingMonitor : ITableChangeSubscription
    {
        private readonly IUnisonDataContextFactory _dataContextFactory;
        private readonly ILogManager logManager;
        private readonly object _loggerLock = new object();
        private long _deviceVersion = 0;
        private long _rootNodeVersion = 0;
        private readonly CustomTableChangeFilter _tableFilter = new CustomTableChangeFilter(new[] { "Device", "Node" });
        private readonly ConcurrentDictionary<string, ILogger> _loggers = new ConcurrentDictionary<string, ILogger>();

        public LogSettingMonitor(IDriverContextInfo info, IUnisonDataContextFactory dataContextFactory, ITableChangeMonitor tableChangeMonitor, ILogManager logManager)
        {
            _dataContextFactory = dataContextFactory;
            this.logManager = logManager;
            RootNodePk = info.RootNodePk;
            using (IUnisonDataContext context = _dataContextFactory.NewContext())
            {
                // First throws if the root node row is missing, so construction fails at this
                // point.
                Node rootNode = context.Nodes.First(n => n.Pk == RootNodePk);
                RootNodeName = rootNode.Name;
                RootNodePk = rootNode.Pk;
            }

            tableChangeMonitor.Subscribe(this);
            // The versions start at 0, so this first call normally records the current versions
            // before any change arrives.
            TableVersionChanged(null);
        }

        public void AddLogger(ILogger log)
        {
            // A name that is already present keeps its existing logger. The logger passed in is
            // then discarded without being configured.
            _loggers.AddOrUpdate(
                log.Name,
                s => AddLoggerFactory(log),
                (k, v) => v);
        }

        private ILogger AddLoggerFactory(ILogger log)
        {
            // TryGetLoggingDetails updates the version fields as a side effect, so they are saved
            // here and restored below.
            long rootNodeVersion = _rootNodeVersion;
            long deviceVersion = _deviceVersion;
            // The result is ignored because the out values are filled whenever the root node
            // exists, even when the versions are unchanged. If the node is gone, the defaults are
            // applied: disabled, Debug, no file.
            TryGetLoggingDetails(out bool isEnabled, out LogLevel level, out bool writeToFile, out string rootNodeName);
            // The versions are left for TableVersionChanged, so the other loggers still receive the change.
            _rootNodeVersion = rootNodeVersion;
            _deviceVersion = deviceVersion;
            log.Enabled = isEnabled;
            log.MinimumLogLevel = level;
            log.LogToFile = writeToFile;
            return log;
        }

        public IList<ILogger> GetLoggers()
        {
            // Returns a snapshot, so loggers added later don't appear in it.
            return _loggers.Select(kvp => kvp.Value).ToList().AsReadOnly();
        }

        public string RootNodeName { get; private set; }

        public int RootNodePk { get; private set; }

        #region Implementation of ITableChangeSubscription

        /// <summary>
        /// Notify me when there is a root node name change, or device enabled/debugLevel/debugToFile change
        /// </summary>
        public ITableChangeFilter Filter => _tableFilter;

        public void TableVersionChanged(TableVersionInfo versionDetails)
        {
            // Returns early when the root node is missing or neither version changed, so
            // notifications about other rows do nothing.
            if (!TryGetLoggingDetails(out bool isEnabled, out LogLevel level, out bool writeToFile, out string rootNodeName))
            {
                return;
            }

            // We should only ever get here once per table version
            // This assures us that we will maintain control of the RootNodeName
            // and correctly update them
            lock (_loggerLock)
            {
                if (RootNodeName != rootNodeName)
                {
                    // Keys are matched by substring against the old name. Each match gets a new
                    // logger from logManager, named with the new root name in place of the old,
                    // and stored under the same key. For example, when "Site A" becomes "Site B",
                    // the key "Site A.Driver" gets a logger named "Site B.Driver".
                    string[] keys = _loggers.Keys.Where(k => k.Contains(RootNodeName)).ToArray();
                    foreach (string key in keys)
                    {
                        ILogger newLogger = logManager.CreateLogger(key.Replace(RootNodeName, rootNodeName));
                        _loggers.AddOrUpdate(key, newLogger, (k, v) => newLogger);
                    }
                }

                // Now that we handled any required renames, we are good to go
                // update all of our loggers
                foreach (ILogger log in _loggers.Values)
                {
                    log.Enabled = isEnabled;
                    log.MinimumLogLevel = level;
                    log.LogToFile = writeToFile;
                }

                if (RootNodeName != rootNodeName)
                {
                    // Updated last, so the rename step above can still find keys by the old name.
                    RootNodeName = rootNodeName;
                }
            }
        }

        /// <returns>True if it should update data, false otherwise</returns>
        private bool TryGetLoggingDetails(out bool isEnabled, out LogLevel level, out bool writeToFile, out string rootNodeName)
        {
            using (IUnisonDataContext context = _dataContextFactory.NewContext())
            {
                // The out values are set to defaults first, so they are assigned on every return
                // path.
                isEnabled = false;
                level = LogLevel.Debug;
                writeToFile = false;
                rootNodeName = string.Empty;
                Node rootNode = context.Nodes.FirstOrDefault(n => n.Pk == RootNodePk);

                if (rootNode == null)
                {
                    return false;
                }

                isEnabled = rootNode.Device.Enabled;
                // DebugLevel is cast straight to LogLevel, so the stored numbers must match that
                // enum.
                level = (LogLevel)rootNode.Device.DebugLevel;
                writeToFile = rootNode.Device.DebugToFile;
                rootNodeName = rootNode.Name;

                // If both versions are unchanged there is nothing new. Otherwise the new versions
                // are recorded so the same change is not applied twice.
                if (_rootNodeVersion == rootNode.Version && _deviceVersion == rootNode.Device.Version)
                {
                    return false;
                }

                _rootNodeVersion = rootNode.Version;
                _deviceVersion = rootNode.Device.Version;

                return true;
            }
        }

        #endregion Implementation of ITableChangeSubscription
    }
}
