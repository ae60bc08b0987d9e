/*
 * Builds an IStatusWriter for a given node identifier.
 */
namespace Solrovia.Unison.Driver.Status
{
    public interface IStatusWriterFactory
    {
        IStatusWriter For(INodeIdentifier nodeId);
    }
}
