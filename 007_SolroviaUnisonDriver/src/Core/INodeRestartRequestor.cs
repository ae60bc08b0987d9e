/*
 * Declares node restart requests, taking a plain or a versioned node identifier.
 */
namespace Solrovia.Unison.Driver.Core
{
    public interface INodeRestartRequestor
    {
        void RequestRestart(IVersionedNodeIdentifier nodeIdentifier);
        void RequestRestart(INodeIdentifier nodeIdentifier);
    }
}
