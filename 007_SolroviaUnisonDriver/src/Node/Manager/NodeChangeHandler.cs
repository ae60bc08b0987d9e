/*
 * Turns a configuration action into an INodeChangeHandler. The constructor first installs
 * Synchronize and Update delegates that throw NotImplementedException, then lets the definition
 * replace either one. The explicit interface methods simply invoke whichever delegates are set at
 * call time.
 */
namespace Solrovia.Unison.Driver.Node.Manager
{
    using System;
    using Autofac;
    using Solrovia.Unison.Common.Logger;
    using Solrovia.Unison.Driver.Core;
    using Solrovia.Unison.Driver.Core.Behaviour;
    using Solrovia.Unison.Driver.Core.TaskManager;
    using Solrovia.Unison.Driver.Core.Version;

    internal class NodeChangeHandler<TNodeType> : INodeChangeHandlerFunctions, INodeChangeHandler<TNodeType>, IHandler<TNodeType>
    {
        internal NodeChangeHandler(Action<INodeChangeHandlerFunctions> definition)
        {
            Synchronize = (NodeContext, nodeSnapshot) => { throw new NotImplementedException(); };
            Update = (NodeContext, changeset) => { throw new NotImplementedException(); };

            // Runs after the throwing defaults are assigned, so whatever the definition assigns
            // replaces them. Any delegate the definition leaves alone still throws when it is
            // called.
            definition(this);
        }

        public Func<INodeContext, INodeSnapshot, bool> Synchronize { get; set; }
        public Func<INodeContext, NodeChangeSet, bool> Update { get; set; }

        #region INodeChangeHandler<TNodeType> Methods

        bool INodeChangeHandler<TNodeType>.Synchronize(INodeContext nc, INodeSnapshot ns)
        {
            return Synchronize(nc, ns);
        }

        bool INodeChangeHandler<TNodeType>.Update(INodeContext nc, NodeChangeSet cs)
        {
            return Update(nc, cs);
        }

        #endregion
    }
}
