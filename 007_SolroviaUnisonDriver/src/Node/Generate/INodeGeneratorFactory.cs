/*
 * Declares four overloads that return an IGenerator for a target node, optionally given a
 * configuration object, a command context, or both.
 */
using Solrovia.Unison.Driver.Command;

namespace Solrovia.Unison.Driver.Node.Generate
{
    public interface INodeGeneratorFactory
    {
        IGenerator For(INodeIdentifier targetNode);
        IGenerator For(INodeIdentifier targetNode, object targetNodeConfig);
        IGenerator For(INodeIdentifier targetNode, ICommandContext commandContext);
        IGenerator For(INodeIdentifier targetNode, object targetNodeConfig, ICommandContext commandContext);
    }
}
