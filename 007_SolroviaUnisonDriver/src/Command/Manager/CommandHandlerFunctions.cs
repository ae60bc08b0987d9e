using System;
using Autofac;

namespace Solrovia.Unison.Driver.Command.Manager
{
    /// <summary>
    /// Implementation of <see cref="ICommandExecutionHandlerFunctions"/> to generate
    /// required handlers for the <see cref="CommandManager"/>
    /// </summary>
    /// <typeparam name="TNodeType">The type of node to register the handler against.</typeparam>
    internal class CommandHandlerFunctions<TNodeType> : ICommandExecutionHandlerFunctions
    {
        private readonly ContainerBuilder _containerBuilder;

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="containerBuilder">The container builder to register created types to.</param>
        public CommandHandlerFunctions(ContainerBuilder containerBuilder)
        {
            _containerBuilder = containerBuilder;
        }

        /// <summary>
        /// Build an instance of a <see cref="CommandHandler{TCommand,TNodeType}"/> using the provided function, and register it to our container
        /// built for the command executor.
        /// </summary>
        /// <param name="executor">The function to execute when <see cref="CommandHandler{TCommand,TNodeType}.Execute"/> is called.</param>
        /// <typeparam name="TCommand">The command type the handler executes.</typeparam>
        public void Register<TCommand>(Func<ICommandContext, TCommand, ICommandResult> executor)
        {
            // The handler is also exposed under the non-generic node interface so it can be found
            // without knowing the command type.
            _containerBuilder.RegisterType<CommandHandler<TCommand, TNodeType>>()
                .WithParameter(new TypedParameter(typeof(Func<ICommandContext, TCommand, ICommandResult>), executor))
                .As<ICommandHandler<TCommand, TNodeType>>().As<ICommandHandler<TNodeType>>();
        }
    }
}
