/*
 * Builds an IStatusVisibilityModifier for a given node identifier.
 */
namespace Solrovia.Unison.Driver.Status
{
    public interface IStatusVisibilityModifierFactory
    {
        IStatusVisibilityModifier For(INodeIdentifier nodeId);
    }
}
