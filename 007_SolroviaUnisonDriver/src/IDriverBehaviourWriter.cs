using System;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.Lifetime;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Status.Disarm;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Handler registrations made here are program singletons, so they run for every node of the
    /// given type whatever that node's lifetime state. Each overload pair offers either a class
    /// type or an inline action for the same behaviour.
    /// </summary>
    public interface IDriverBehaviourWriter : IInstanceDependencyRegister, ITypeDependencyRegister
    {
        /// <summary>
        /// Register the handler as a program singleton behaviour. This means
        /// the handler methods will be called regardless of the lifetime management
        /// of the node being managed. Handlers are the lowest priority and so also
        /// the last subscription to receive NodeChange and other notifications.
        /// </summary>
        void Handler<TNode>(Func<IHandler<TNode>> handler);
        /// <summary>
        /// Register the lifetime handler as a program singleton behaviour. This means
        /// the handler methods will be called regardless of the lifetime management
        /// of the node being managed. Lifetime handlers are the lowest priority and so also
        /// the last subscription to receive start/stop notifications.
        /// </summary>
        void LifetimeHandler<TNode, THandler>() where THandler : ILifetimeHandler<TNode>;
        /// <summary>
        /// Inline definition of lifetime handler
        /// </summary>
        void LifetimeHandler<TNode>(Action<ILifetimeHandlerFunctions> handler);
        /// <summary>
        /// Register the node change handler as a program singleton behaviour. This means
        /// the handler methods will be called regardless of the lifetime management
        /// of the node being managed. Node handlers are the lowest priority and so also
        /// the last subscription to receive SynchronizationChange and NodeChange notifications.
        /// </summary>
        void NodeChangeHandler<TNode, THandler>() where THandler : INodeChangeHandler<TNode>;
        /// <summary>
        /// Inline definition of node change handler
        /// </summary>
        void NodeChangeHandler<TNode>(Action<INodeChangeHandlerFunctions> handler);
        /// <summary>
        /// Registration of command handler as a program singleton behaviour. This means
        /// the required command handler methods will be called regardless of the lifetime
        /// management of the node being managed. Command handlers are the lowest priority and
        /// so also the last subscription to receive CommandRequest notifications.
        /// </summary>
        void CommandHandler<TCommand, TNode, THandler>() where THandler : ICommandHandler<TCommand, TNode>;
        /// <summary>
        /// Inline definition of commands being handled
        /// </summary>
        void CommandHandler<TNode>(Action<ICommandExecutionHandlerFunctions> handler);
        /// <summary>
        /// Inline handler for the disarm state changing
        /// </summary>
        void DisarmChangeHandler<TNode>(Action<IDisarmChangeHandlerFunctions> handler);

        /// <summary>
        /// Register the schedule Id resolver to use for node migrations
        /// </summary>
        void ScheduleIdResolver(Action<IIdResolverFunctions> handler);
        /// <summary>
        /// Register the schedule Id resolver to use for node migrations
        /// </summary>
        void ScheduleIdResolver<TDefinition>() where TDefinition : IIdResolverDefinition, new();
        /// <summary>
        /// Register the access schedule Id resolver to use for node migrations
        /// </summary>
        void AccessScheduleIdResolver(Action<IIdResolverFunctions> handler);
        /// <summary>
        /// Register the access schedule Id resolver to use for node migrations
        /// </summary>
        void AccessScheduleIdResolver<TDefinition>() where TDefinition : IIdResolverDefinition, new();
        /// <summary>
        /// Register the access group Id resolver to use for node migrations
        /// </summary>
        void AccessGroupIdResolver(Action<IIdResolverFunctions> handler);
        /// <summary>
        /// Register the access group Id resolver to use for node migrations
        /// </summary>
        void AccessGroupIdResolver<TDefinition>() where TDefinition : IIdResolverDefinition, new();
        /// <summary>
        /// Register the card profile Id resolver to use for node migrations
        /// </summary>
        void CardProfileIdResolver(Action<IIdResolverFunctions> handler);
        /// <summary>
        /// Register the card profile Id resolver to use for node migrations
        /// </summary>
        void CardProfileIdResolver<TDefinition>() where TDefinition : IIdResolverDefinition, new();
    }
}
