/*
 * Holds a pair of Start/Stop delegates filled in by a caller-supplied action and runs them through
 * the driver-level code handler, labelling each call with the node type's name. The constructor
 * first sets both delegates to throw NotImplementedException, so an action that sets only one
 * leaves the other throwing. The code handler is resolved from DriverContext.Current on the first
 * Start or Stop call and reused after that.
 */
using System;
using Autofac;
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.Lifetime
{
    internal class LifetimeHandler<TNode> : ILifetimeHandlerFunctions, ILifetimeHandler<TNode>
    {
        private readonly Func<IDriverLevelCodeHandler> _getDriverLevelCodeHandler;
        private IDriverLevelCodeHandler _driverLevelCodeHandler;

        /// <summary>
        /// Chaining to this() sets up the lazy handler getter before the delegates are assigned and
        /// the action runs.
        /// </summary>
        internal LifetimeHandler(Action<ILifetimeHandlerFunctions> funcs) : this()
        {
            ((ILifetimeHandlerFunctions)this).Start = new Func<INodeContext, bool>(nc => { throw new NotImplementedException(); });
            ((ILifetimeHandlerFunctions)this).Stop = new Func<INodeContext, bool>(nc => { throw new NotImplementedException(); });

            // The action receives this object as ILifetimeHandlerFunctions and may overwrite
            // either throwing default.
            funcs(this);
        }

        private LifetimeHandler()
        {
            _getDriverLevelCodeHandler = () =>
            {
                if (_driverLevelCodeHandler != null)
                {
                    return _driverLevelCodeHandler;
                }

                // This runs on the first Start or Stop call, so DriverContext.Current must hold a
                // container by then, not when the handler is constructed.
                _driverLevelCodeHandler = DriverContext.Current.Container.Resolve<IDriverLevelCodeHandler>();
                return _driverLevelCodeHandler;
            };
        }

        #region ILifetimeHandler<TNode>

        public bool Start(INodeContext nc)
        {
            // The cast selects the delegate property rather than this public Start method, so the
            // call does not recurse into itself.
            return _getDriverLevelCodeHandler().Handle(() => ((ILifetimeHandlerFunctions)this).Start(nc), $"LifetimeHandler<{typeof(TNode).Name}>->Start", true);
        }

        public bool Stop(INodeContext nc)
        {
            return _getDriverLevelCodeHandler().Handle(() => ((ILifetimeHandlerFunctions)this).Stop(nc), $"LifetimeHandler<{typeof(TNode).Name}>->Stop", true);
        }

        #endregion ILifetimeHandler<TNode>

        #region Implementation of ILifetimeHandlerFunctions

        Func<INodeContext, bool> ILifetimeHandlerFunctions.Start { get; set; }

        Func<INodeContext, bool> ILifetimeHandlerFunctions.Stop { get; set; }

        #endregion Implementation of ILifetimeHandlerFunctions
    }
}
