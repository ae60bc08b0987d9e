/*
 * Builds an IStatusReader for a given node identifier.
 */
namespace Solrovia.Unison.Driver.Status
{
    public interface IStatusReaderFactory
    {
        IStatusReader For(INodeIdentifier nodeId);
    }
}
