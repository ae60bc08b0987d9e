using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Solrovia.Unison.Driver.Command
{
    /// <summary>
    /// Internal interface for the inline definition/implementation of a command handler
    /// </summary>
    public interface ICommandExecutionHandlerFunctions
    {
        /// <summary>
        /// Register a method handler that handles execution of a given type of command.
        /// </summary>
        /// <param name="executor"></param>
        void Register<T>(Func<ICommandContext, T, ICommandResult> executor);
    }

    /// <summary>
    /// Internal indication to the driver to treat the inline commandhandler registration as a specific command handling type
    /// </summary>
    /// <typeparam name="TNodeType"></typeparam>
    public interface ICommandExecutionHandler<TNodeType> : IHandler<TNodeType>
    {
        /// <summary>
        /// Types of command being supported
        /// </summary>
        IEnumerable<Type> SupportedCommands { get; }
        /// <summary>
        /// Delgate to the method for a given command type to handle command
        /// </summary>
        /// <returns></returns>
        Delegate ExecutorFor(Type commandType);
    }
}
