using Solrovia.Unison.Common.Logger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Solrovia.Unison.Driver.Core.Version
{
    /// <summary>
    /// Tracks the synchronised data version of one node for one subscription name, and saves it
    /// through the provider. A version of 0 means unsynchronised.
    /// </summary>
    internal class VersionInfo : IVersion
    {
        #region Fields

        private IVersionProvider _provider;
        private readonly ILogChannel _logService;
        private long _version;
        private DateTime _lastPing;
        private volatile bool _outstandingChanges;
        private object _updateLock = new object();

        #endregion Fields

        #region Constructors

        internal VersionInfo(
            IVersionProvider provider,
            IDriverLogger logService,
            int deviceKey,
            int nodeKey,
            string treePath,
            string name)
        {
            _provider = provider;
            _logService = logService.GetChannel("Version Info");

            DeviceKey = deviceKey;
            Node = new NodeIdentifier(nodeKey);
            TreePath = treePath;
            Name = name;
            _outstandingChanges = false;
            _lastPing = DateTime.UtcNow;
            // The initial version comes from the provider's stored subscription, not from the
            // caller.
            _version = _provider.CurrentSubscriptionVersion(Name, nodeKey);

            _logService.Debug($"Created {name} VersionInfo for nodePk={nodeKey}. Initial version is {_version} ");
        }

        /// <summary>
        /// If the last ping has been more than 2 minutes,
        /// update the database now, this means
        /// there will almost certainly be consistent
        /// heartbeats from even inactive drivers
        /// </summary>
        public bool CheckPing()
        {
            lock (_updateLock)
            {
                // If the ping time is less that 2 minutes ago, return
                // true because everything is fine
                if ((DateTime.UtcNow - _lastPing).TotalSeconds < 120)
                {
                    return true;
                }

                // If we are flagged as having outstanding changes just exit
                // here, the next 'real' update will save both this new 'fresh'
                // ping time as well as the actual updated version
                if (_outstandingChanges)
                {
                    return true;
                }

                // Otherwise, save the current version
                return SaveVersion();
            }
        }

        /// <summary>
        /// Must be called within a lock
        /// </summary>
        private bool SaveVersion()
        {
            // The lock is reentrant, so taking it again inside CheckPing's lock does not deadlock.
            lock (_updateLock)
            {
                // Update the database with the 'fresh' information
                _lastPing = DateTime.UtcNow;
                return _provider.UpdateSubscriptionVersion(Name, Node.Pk, Version);
            }

        }

        /// <summary>
        /// Thread safe update and save of the version
        /// </summary>
        private void UpdateAndSaveVersion(long newVersion)
        {
            lock (_updateLock)
            {
                _lastPing = DateTime.UtcNow;
                // The database is written before the in-memory value, so readers never see a
                // version the database has not accepted.
                if (_provider.UpdateSubscriptionVersion(Name, Node.Pk, newVersion))
                {
                    Interlocked.Exchange(ref _version, newVersion);
                }
            }
        }

        private void UpdateDbSubscriptionState(IDictionary<int, long> serverVersions)
        {
            lock (_updateLock)
            {
                _logService.Debug($"Updating {Name} Subscriber_DbStates for nodePk={Node.Pk}");
                _provider.UpdateDbSubscriptionStates(Name, Node.Pk, serverVersions);
            }
        }

        /// <summary>
        /// Thread safe update, without a database save
        /// </summary>
        private void UpdateVersion(long newVersion)
        {
            lock (_updateLock)
            {
                Interlocked.Exchange(ref _version, newVersion);
            }
        }

        #endregion Constructors

        #region Public Methods

        public INodeIdentifier Node { get; private set; }

        public string TreePath { get; private set; }

        public int DeviceKey { get; private set; }

        public string Name { get; private set; }

        public long Version => Interlocked.Read(ref _version);

        /// <summary>
        /// Returns true only when the domain has moved past the current version. A higher database
        /// version alone is absorbed without a save. For example, with Version 10, domain 10 and
        /// database 15, the version becomes 15 in memory and false is returned.
        /// </summary>
        public virtual bool RequiresProcessing(long domainVersion, long databaseVersion)
        {
            lock (_updateLock)
            {
                // If the domain version is higher, we need processing
                if (domainVersion > Version)
                {
                    _outstandingChanges = true;
                    return true;
                }

                // If the database version is higher (but domain is not) update the 
                // version number silently, this means we don't subtlely increment a version subscription
                // per version change (because we don't need to send a command for changes that the
                // app won't see being applied)
                if (databaseVersion > Version)
                {
                    UpdateVersion(databaseVersion);
                }

                // No additional processing is required
                return false;
            }

        }

        /// <summary>
        /// Saves the domain version without any comparison, so it can lower the version.
        /// </summary>
        public void Update(long domainVersion)
        {
            UpdateAndSaveVersion(domainVersion);
            _outstandingChanges = false;
        }

        /// <summary>
        /// Only moves forward. For example, with Version 20, domain 18 and database 25, the version
        /// becomes 25 and is saved. Server states are written only when the version advanced.
        /// </summary>
        public virtual void Update(long domainVersion, long databaseVersion, IDictionary<int, long> serverVersions = null)
        {
            // take the highest version
            long newVersion = Math.Max(domainVersion, databaseVersion);
            if (newVersion > Version)
            {
                UpdateAndSaveVersion(newVersion);

                if (serverVersions != null)
                {
                    UpdateDbSubscriptionState(serverVersions);
                }
            }

            _outstandingChanges = false;
        }

        #endregion Public Methods

        #region Desynchronization

        public event EventHandler OnVersionUnsynchronized;

        /// <summary>
        /// A version needs to be synchronized so that it
        /// accurately represents the version across apps and sessions.
        ///
        /// Since the scheme for removing old versions can remove the
        /// version that a node is currently on, when we go below the
        /// minimum tracked version the version info is flagged for
        /// desynchronization
        /// </summary>
        public virtual bool IsSynchronized
        {
            get
            {
                // Never synchronised until a positive version has been stored.
                return Version > 0;
            }
        }

        /// <summary>
        /// Resets the version to 0 and saves it, then raises OnVersionUnsynchronized.
        /// </summary>
        public void SetUnsynchronized()
        {
            _logService.Debug("SetUnsynchronized: Set version to 0");
            _logService.Debug(new StackTrace().ToString());
            // Go straight to the most brutal method
            // of desynchronization, reset.
            UpdateAndSaveVersion(0);
            if (OnVersionUnsynchronized != null)
            {
                OnVersionUnsynchronized(this, EventArgs.Empty);
            }
        }


        public bool CheckForValidVersion(long minimumChangeTrackingVersion)
        {
            // When the stored version is below the oldest tracked version, changes in between can
            // no longer be read, so a full resync is forced.
            if (IsSynchronized && Version < minimumChangeTrackingVersion)
            {
                // We are sure this is synchronized, but we don't
                // have a current version, desynchronize
                SetUnsynchronized();
                return false;
            }

            return true;
        }

        public void IntializeServerVersions(long domainVersion, IDictionary<int, long> serverVersions)
        {
            // The application service will initialize the actual versions and store them in
            // versions
            // if domainVersion is <=versionWhenActivitiesComputed then no changes were made and the serverVersions collection will also contain no history,
            // meaning we have an empty collection and we do not want to update the database
            if (domainVersion > Version)
            {
                UpdateDbSubscriptionState(serverVersions);
            }
        }

        #endregion Desynchronization
    }
}
