namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// An interface that allows for to ability to wait for a specific version 
    /// or for versions of a node to appear
    /// </summary>
    public interface INodeSnapshotVersionWaiter
    {
        /// <summary>
        /// Wait for overall database version to reach or surpass a specified minium
        /// </summary>
        bool WaitFor(long version, int timeout);

        /// <summary>
        /// Wait for a node to reach or surpass a node of the specified minimum version
        /// </summary>
        /// <param name="versionedNodeIdentifier"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        bool WaitFor(IVersionedNodeIdentifier versionedNodeIdentifier, int timeout);
    }
}
