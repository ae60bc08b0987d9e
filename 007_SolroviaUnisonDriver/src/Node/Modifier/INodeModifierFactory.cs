/*
 * Creates node modifiers for an existing node, typed when given a UnisonNode<T>, or for a new
 * child under a parent, with a name and configuration.
 */
namespace Solrovia.Unison.Driver.Node.Modifier
{
    public interface INodeModifierFactory
    {
        INodeModifier For(INodeIdentifier targetNode);
        INodeModifier<T> For<T>(UnisonNode<T> targetNode);

        INodeModifier NewChildFor(INodeIdentifier parentNode, string name, object configuration);
        INodeModifier<TC> NewChildFor<TC>(INodeIdentifier parentNode, string name);

        INodeModifier<TC> NewChildFor<TC>(INodeIdentifier parentNode, TC configuration = null)
            where TC : class;
    }
}
