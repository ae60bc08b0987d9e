/*
 * Builds an IStatusDefiner for a given node identifier.
 */
namespace Solrovia.Unison.Driver.Status
{
    public interface IStatusDefinerFactory
    {
        IStatusDefiner For(INodeIdentifier nodeId);
    }
}
