/*
 * Hands out one shared Generator, set up again for the requested target node on each call.
 * Overloads without a command context pass null, and overloads without configuration leave it
 * null, so the stage falls back to the root node's own property data.
 */
using Solrovia.Unison.Driver.Command;

namespace Solrovia.Unison.Driver.Node.Generate
{
    internal class NodeGeneratorFactory : INodeGeneratorFactory
    {
        private readonly Generator _ourGenerator;

        /// <summary>
        /// The Generator is supplied once and reused for every For call.
        /// </summary>
        public NodeGeneratorFactory(Generator generator)
        {
            _ourGenerator = generator;
        }

        public IGenerator For(INodeIdentifier targetNode)
        {
            return _ourGenerator.InitialiseForNode(targetNode);
        }

        public IGenerator For(INodeIdentifier targetNode, object targetNodeConfig)
        {
            return _ourGenerator.InitialiseForNode(targetNode, null, targetNodeConfig);
        }

        public IGenerator For(INodeIdentifier targetNode, ICommandContext commandContext)
        {
            return _ourGenerator.InitialiseForNode(targetNode, commandContext);
        }

        public IGenerator For(INodeIdentifier targetNode, object targetNodeConfig, ICommandContext commandContext)
        {
            return _ourGenerator.InitialiseForNode(targetNode, commandContext, targetNodeConfig);
        }
    }
}
