/*
 * Runs one driver inside its own AppDomain and feeds it table version changes. The driver is
 * created as a cross-domain proxy, and this task passes itself to the driver at launch. Because it
 * is a MarshalByRefObject, the driver reaches it by reference from the other domain. Notify
 * records the highest version seen per table and wakes the task through its activator. DoWork then
 * either restarts the driver, when the driver has raised its restart event, or pushes the entries
 * newer than the last version already sent. OnStart must run before DoWork, because UpdateDriver
 * calls the proxy that StartDriver creates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using System.Threading;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.Supervisors
{
    using System.Diagnostics;
    using System.IO;

    internal partial class DriverMonitorTask : MarshalByRefObject, ITask
    {
        private readonly IDriverContextInfo _driverContextInfo;
        private readonly IUnisonDataContextFactory _dataContextFactory;
        private readonly IRegisteredTypes _registeredTypes;
        private AppDomain _appDomain;

        /// <summary>
        /// Maps each table name to the highest version reported through Notify; entries are never
        /// removed, so this holds the full set that is replayed to a freshly started driver.
        /// </summary>
        private readonly ConcurrentDictionary<string, long> _versionSet;
        private Drivers.Driver _proxy;
        /// <summary>
        /// Set from the driver's restart event and read by the next DoWork; it is cleared only in
        /// RestartDriver, after the old driver has been stopped.
        /// </summary>
        private bool _restartRequired;
        private Sponsor<Drivers.Driver> _sponsor;
        private readonly TaskActivator _activator = new TaskActivator();
        /// <summary>
        /// Highest version already pushed to the current driver instance; a single value for all
        /// tables, compared against each table's entry in _versionSet.
        /// </summary>
        private long _latestVersion;

        public DriverMonitorTask(IRegisteredTypes registeredTypes, IDriverContextInfo driverContextInfo,
                                 IUnisonDataContextFactory dataContextFactory)
        {
            _registeredTypes = registeredTypes;
            _latestVersion = 0;
            _driverContextInfo = driverContextInfo;
            _dataContextFactory = dataContextFactory;
            _versionSet = new ConcurrentDictionary<string, long>();
            _restartRequired = false;
        }

        public bool IsInFailoverMode { get; private set; }

        public int DriverPk => _driverContextInfo.DriverPk;

        public TaskActivator Activator => _activator;

        public void Notify(List<TableVersionInfo> changes)
        {
            foreach (TableVersionInfo change in changes)
            {
                // Keeps the larger version when a table is already present: stored 50 with
                // incoming 40 stays 50, while incoming 60 replaces it.
                _versionSet.AddOrUpdate(change.TableName, change.Version,
                                        (key, value) => Math.Max(change.Version, _versionSet[key]));
            }
            // Wakes the task so DoWork runs and pushes the new entries.
            _activator.Set();
        }

        /// <summary>
        /// Handler for the driver's OnRestartRequested event; it only flags and wakes, leaving the
        /// restart itself to DoWork on the task's own thread.
        /// </summary>
        private void RestartRequested(object sender, EventArgs e)
        {
            _restartRequired = true;
            _activator.Set();
        }

        public void OnStart()
        {
            StartDriver();
        }

        public void OnStop()
        {
            StopDriver();
        }

        public void DoWork()
        {
            if (_restartRequired)
            {
                RestartDriver();
                return;
            }

            UpdateDriver();
        }

        private void StartDriver()
        {
            SupervisorLog.Info($"{_driverContextInfo.DebugName}: Starting...", nameof(StartDriver));

            // An existing domain and proxy are reused, so a second call without StopDriver only
            // relaunches the same instance.
            if (_appDomain == null)
            {
                var setup = new AppDomainSetup
                {
                    ApplicationBase = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),

                    // setting LoaderOptimization to MultiDomain will make sure that the AppDomain that holds the SERVER code will 
                    // not fail to start when it will be loading the dependencies needed by it. 
                    LoaderOptimization = LoaderOptimization.MultiDomain
                };

                _appDomain = AppDomain.CreateDomain($"{_driverContextInfo.RootNodeName}:{_driverContextInfo}", null, setup);
            }

            SupervisorLog.Debug($"{_driverContextInfo.DebugName}: App domain created", nameof(StartDriver));

            if (_proxy == null)
            {
                _proxy = (Drivers.Driver)_appDomain.CreateInstanceAndUnwrap(typeof(Drivers.Driver).Assembly.FullName, typeof(Drivers.Driver).FullName);
                // The sponsor wraps the proxy while the driver runs and is disposed in StopDriver
                // before the domain is unloaded.
                _sponsor = new Sponsor<Drivers.Driver>(_proxy);
            }

            SupervisorLog.Debug($"{_driverContextInfo.DebugName}: Instance Unwrapped", nameof(StartDriver));

            // Resetting the watermark to 0 makes the next UpdateDriver push every version in
            // _versionSet, so a new driver starts with the full set.
            _latestVersion = 0;
            // Subscribed before Launch, so a restart raised during launch is still seen;
            // StopDriver removes the handler again.
            _proxy.OnRestartRequested += RestartRequested;
            _proxy.Launch(_driverContextInfo,this,_registeredTypes);

            SupervisorLog.Debug($"{_driverContextInfo.DebugName}: Launch Executed", nameof(StartDriver));

            // Triggers a DoWork right after launch, so the full set is pushed without waiting for
            // a new Notify.
            _activator.Set();

            SupervisorLog.Info($"{_driverContextInfo.DebugName}: Started", nameof(StartDriver));
        }

        private void StopDriver()
        {
            SupervisorLog.Info($"{_driverContextInfo.RootNodeName} ({_driverContextInfo.RootNodePk}): Stopping...", nameof(StopDriver));

            if (_proxy != null)
            {
                // Unhooks the handler before shutdown, so the retired driver can no longer flag a
                // restart on this task.
                _proxy.OnRestartRequested -= RestartRequested;
                _proxy.Shutdown();
                _proxy = null;
            }

            if (_appDomain != null)
            {
                if (_sponsor != null)
                {
                    _sponsor.Dispose();
                    _sponsor = null;
                }

                // If Unload throws CannotUnloadAppDomainException, the failure is only logged and
                // the reference is still cleared, so the next StartDriver creates a new domain.
                try
                {
                    AppDomain.Unload(_appDomain);
                }
                catch (CannotUnloadAppDomainException)
                {
                    SupervisorLog.Debug($"{_driverContextInfo.RootNodeName} ({_driverContextInfo.RootNodePk}): AppDomain Unload failed. This may occur in some scenarios and might be expected.", nameof(StopDriver));
                }
                _appDomain = null; 
            }

            SupervisorLog.Info($"{_driverContextInfo.RootNodeName} ({_driverContextInfo.RootNodePk}): Stopped", nameof(StopDriver));
        }

        private void UpdateDriver()
        {
            // Selects every table above the single watermark: with A=10, B=25 and watermark 12,
            // only B=25 is pushed and the watermark becomes 25.
            List<TableVersionInfo> changes = _versionSet.Where(i => i.Value > _latestVersion)
                                                        .ToList()
                                                        .ConvertAll(x => new TableVersionInfo(x.Key, x.Value));
            if (changes.Count > 0)
            {
                try
                {
                    _proxy.PushChangeSet(changes.ToArray());
                    if (changes.Count > 0)
                    {
                        _latestVersion = changes.Max(x => x.Version);
                    }
                }
                catch (Exception e)
                {
                    // On failure the watermark is not moved, so the same entries are selected
                    // again on the next DoWork.
                    SupervisorLog.Error("Failed to update '" + _driverContextInfo.RootNodeName + "' (" +
                                        _driverContextInfo.RootNodePk + ") with changes", e, nameof(UpdateDriver));
                }
            }
        }

        private void RestartDriver()
        {
            SupervisorLog.Info($"{_driverContextInfo.RootNodeName} ({_driverContextInfo.RootNodePk}): Restarting...", nameof(RestartDriver));

            // Sleep for a bit incase we are being called from within the driver we are restarting
            // Otherwise, we will hang whilst shutting down as we are sat inside notification
            Thread.Sleep(1000);

            StopDriver();

            // Cleared only after StopDriver, so a restart flagged while shutting down is discarded
            // rather than repeated.
            _restartRequired = false;
            SetFailoverMode();
            StartDriver();

            SupervisorLog.Info($"{_driverContextInfo.RootNodeName} ({_driverContextInfo.RootNodePk}): Restarted", nameof(RestartDriver));
        }
    }
}
