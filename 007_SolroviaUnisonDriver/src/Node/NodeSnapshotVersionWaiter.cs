/*
 * Blocks the calling thread and re-reads the current snapshot from the provider every 100 ms until
 * a condition on that snapshot holds or the timeout passes.
 */
using System.Diagnostics;
using System.Threading;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Waits, by polling the current node snapshot, until it reaches a version; the timeout is in
    /// milliseconds.
    /// </summary>
    internal class NodeSnapshotVersionWaiter : INodeSnapshotVersionWaiter
    {
        /// <summary>
        /// Milliseconds slept between polls, so a wait can run past the timeout by up to one
        /// interval plus one Get.
        /// </summary>
        private const int PollInterval = 100;
        private readonly INodeSnapshotProvider _snapshotProvider;

        public NodeSnapshotVersionWaiter(INodeSnapshotProvider snapshotProvider)
        {
            _snapshotProvider = snapshotProvider;
        }

        public bool WaitFor(long version, int timeout)
        {
            return WaitUntil(snapshot => snapshot.Version >= version, timeout);
        }

        public bool WaitFor(IVersionedNodeIdentifier versionedNodeIdentifier, int timeout)
        {
            // A node missing from the snapshot counts as long.MinValue, so the wait continues
            // until the node appears with at least the wanted version.
            return WaitUntil(snapshot => (snapshot.WithId(versionedNodeIdentifier)?.Version ?? long.MinValue) >= versionedNodeIdentifier.Version, timeout);
        }

        private bool WaitUntil(System.Func<INodeSnapshot, bool> reached, int timeout)
        {
            var stopwatch = Stopwatch.StartNew();
            while (true)
            {
                var snapshot = _snapshotProvider.Get();
                if (snapshot != null && reached(snapshot)) return true;
                // The condition is checked before the clock, so a timeout of zero still gets one
                // check. With a timeout of 250, checks fall at about 0, 100, 200 and 300 ms, and
                // the last one returns false.
                if (stopwatch.ElapsedMilliseconds >= timeout) return false;
                Thread.Sleep(PollInterval);
            }
        }
    }
}
