/*
 * Tracks a node's processed version in one interlocked long, where 0 means not synchronized. The
 * three-argument Update only ever raises it. The one-argument Update and SetUnsynchronized
 * overwrite it. CheckForValidVersion drops it back to 0 when change tracking no longer reaches
 * that far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Status.Disarm.Manager
{
    /// <summary>
    /// The disarm handler's version of a node, kept in memory only: it starts at 0 on each driver
    /// start, so the disarm state of every node is worked out again from the stored commands.
    /// </summary>
    internal class StatusDisarmVersion : IVersion
    {
        private long _version;

        public StatusDisarmVersion(IUnisonDataContextFactory dataContextFactory, INodeEssence node, string name)
        {
            Name = name;
            Node = new NodeIdentifier(node.Pk);
            TreePath = node.TreePath;
            using (var ctx = dataContextFactory.NewContext())
            {
                // This is 0 when no node row has this key.
                DeviceKey = ctx.Nodes.Where(n => n.Pk == node.Pk).Select(n => n.DeviceFk).FirstOrDefault();
            }
        }

        public string Name { get; }
        public int DeviceKey { get; }
        public INodeIdentifier Node { get; }
        public string TreePath { get; }
        public long Version => Interlocked.Read(ref _version);

        public event EventHandler OnVersionUnsynchronized;

        public bool IsSynchronized => Version > 0;

        public bool RequiresProcessing(long domainVersion, long databaseVersion)
        {
            // The database version plays no part; only a newer domain version calls for work.
            return domainVersion > Version;
        }

        public void Update(long domainVersion)
        {
            Interlocked.Exchange(ref _version, domainVersion);
        }

        public void Update(long domainVersion, long databaseVersion, IDictionary<int, long> serverVersions = null)
        {
            // Example: domain 5, database 8 and current 6 give 8; with current 9 nothing changes.
            var newVersion = Math.Max(domainVersion, databaseVersion);
            if (newVersion > Version)
                Interlocked.Exchange(ref _version, newVersion);
        }

        public void SetUnsynchronized()
        {
            Interlocked.Exchange(ref _version, 0);
            OnVersionUnsynchronized?.Invoke(this, EventArgs.Empty);
        }

        public bool CheckPing()
        {
            return true;
        }

        public bool CheckForValidVersion(long minimumChangeTrackingVersion)
        {
            // Example: version 10 with minimum 12 resets to 0, raises the event and returns false;
            // an unsynchronized version of 0 passes.
            if (IsSynchronized && Version < minimumChangeTrackingVersion)
            {
                SetUnsynchronized();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Server versions are not kept here, and the call has no effect.
        /// </summary>
        public void IntializeServerVersions(long domainVersion, IDictionary<int, long> serverVersions)
        {
        }
    }
}
