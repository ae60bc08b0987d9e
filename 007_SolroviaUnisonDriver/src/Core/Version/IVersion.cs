/*
 * Tracks one named version per node and device key, decides whether a change needs processing, and
 * records whether the tracked state is still synchronized.
 */
using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Core.Version
{
    /// <summary>
    /// Version tracking of a named domain concept for a given node
    /// </summary>
    internal interface IVersion
    {
        string Name { get; }
        int DeviceKey { get; }
        INodeIdentifier Node { get; }
        string TreePath { get; }
        long Version { get; }

        /// <summary>
        /// Compares against both a domain version and a database version.
        /// </summary>
        bool RequiresProcessing(long domainVersion, long databaseVersion);
        void Update(long domainVersion);
        /// <summary>
        /// The optional serverVersions map pairs each int key with a long version, and may be left
        /// null.
        /// </summary>
        void Update(long domainVersion, long databaseVersion, IDictionary<int, long> serverVersions = null);

        event EventHandler OnVersionUnsynchronized;

        bool IsSynchronized { get; }
        void SetUnsynchronized();
        bool CheckPing();
        bool CheckForValidVersion(long minimumChangeTrackingVersion);
        void IntializeServerVersions(long domainVersion, IDictionary<int, long> serverVersions);
    }
}
