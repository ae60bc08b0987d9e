/*
 * Runs queued commands for one node, one per DoWork call. DoWork asks the CommandManager for the
 * next command among this task's command type keys, builds source and target node contexts, and
 * turns the stored call into a details object through the command creator. It resolves the
 * matching ICommandHandler from a child container scope and calls Execute through reflection.
 * Every outcome is mapped to an ICommandResult and reported back through ConfirmResponse, except
 * when a node context cannot be obtained. The activator is then set again, so the task runs once
 * more and picks up any remaining commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Driver.Command.Modifier;

namespace Solrovia.Unison.Driver.Command.Manager
{
    /// <summary>
    /// A task that processes command calls for a node.
    /// </summary>
    internal class CommandExecutionTask<TNodeType> : IHandlerTask
    {
        private readonly INodeEssence _essence;
        
        private readonly CommandManager _manager;
        
        private readonly ICommandCreator _commandCreator;
        
        private readonly ILifetimeScope _container;
        
        private readonly ILogChannel _driverLogChannel;
        
        /// <summary>
        /// Copied once from the constructor argument and passed unchanged to every
        /// GetNextCommandToProcess call, so it limits which command types this task is offered.
        /// </summary>
        private readonly List<Type> _commandTypeKeys;

        public CommandExecutionTask(INodeEssence node, CommandManager manager, ICommandCreator creator, IEnumerable<Type> types, ILifetimeScope container, ILogChannel driverLogChannel)
        {
            _essence = node;
            _manager = manager;
            _commandCreator = creator;            
            _container = container;
            _commandTypeKeys = types.ToList();
            _driverLogChannel = driverLogChannel;
        }

        public INodeIdentifier Node => _essence;

        public string TreePath => _essence.TreePath;

        /// <summary>
        /// Fixed at 0 for the whole life of the task.
        /// </summary>
        public long TaskVersion { get; } = 0;

        public event EventHandler? Disposing;

        public void SetActivation()
        {
            Activator.Set();
        }

        public void Dispose()
        {
            // Only raises Disposing; this class releases nothing of its own here.
            Disposing?.Invoke(this, EventArgs.Empty);
        }

        private TaskActivator _activator = new TaskActivator();

        public TaskActivator Activator => _activator;

        /// <summary>
        /// Action to take whren <see cref="Task"/> is started. Posts an activation.
        /// </summary>
        public void OnStart()
        {
            Activator.Set();
        }

        /// <summary>
        /// Nothing to undo on stop; the activator is left as it is.
        /// </summary>
        public void OnStop()
        {
            
        }

        /// <summary>
        /// Ask the <see cref="CommandManager"/> for a new command to process
        /// and execute it.
        /// </summary>
        public void DoWork()
        {
            var command = _manager.GetNextCommandToProcess(_essence, _commandTypeKeys);
            // No command is available, so the activator is not set again and the task waits for
            // the next external activation.
            if(command == null) return;
            
            // Both contexts come from the same provider: the source from this task's node, and the
            // target from the node key stored on the command.
            var sourceContext = _container.Resolve<INodeContextProvider>().For(_essence);
            var targetContext = _container.Resolve<INodeContextProvider>().For(new NodeIdentifier(command.TargetNodePk));
            if (sourceContext == null || targetContext == null)
            {
                _driverLogChannel.Warning($"Failed to obtain NodeContext for either (Node <{_essence.Pk}>) or (Target <{command.TargetNodePk}>) for command <{command.CommandPk}> - adding back to the manager queue.");
                // The command is handed back without a confirmed response, so no result is
                // recorded for it. The activator is not set on this path.
                _manager.FailedToProcess(command);
                return;
            }
            
            

            // The context carries the manager and a modifier factory, so a handler can write
            // values back to this command's stored parameters.
            var commandContext = new CommandContext(command.CommandPk, _manager, _container.Resolve<CommandModifierFactory>())
            {
                ExecutionContext = sourceContext,
                TargetContext = targetContext,
                SourceNodeDetails = command.SourceNode,
                CauseText = command.CauseText,
                SourceIP = command.SourceIp,
                UserFk = command.UserFk,
                ClientMachinePk = command.ClientMachinePk
            };
            // Called outside the try block, so an exception from the creator is not turned into a
            // Canceled result and leaves DoWork before any response is confirmed.
            var commandDetails = command.ToCommandDetails(_commandCreator);
            ICommandResult result;
            try
            {
                if (commandDetails != null)
                {
                    // The child scope registers this command's context and its target context.
                    // Handler constructors that take ICommandContext or INodeContext therefore
                    // receive this call's values. The scope is disposed when the if block ends.
                    using var scopedContainer = _container.BeginLifetimeScope(cb =>
                    {
                        cb.RegisterInstance(commandContext).As<ICommandContext>();
                        cb.RegisterInstance(commandContext.TargetContext).As<INodeContext>();
                    });

                    var interfaceType = typeof(ICommandHandler<,>);
                    var typeArgs = new[] {commandDetails.GetType(), typeof(TNodeType)};
                    // Closes the generic interface over the runtime details type and the node
                    // type; for example, RestartDriver details on a task with TNodeType X resolve
                    // ICommandHandler<RestartDriver, X>.
                    var handlerType = interfaceType.MakeGenericType(typeArgs);
                    // Resolve throws if no handler is registered for that pair. The catch below
                    // turns that into a Canceled result.
                    var handler = scopedContainer.Resolve(handlerType);
                    // Picks the first public method named Execute with two parameters whose second
                    // parameter accepts the details object; First throws if none matches.
                    var exMethod = handler.GetType().GetMethods().First(m => m.Name == "Execute" && m.GetParameters().Length == 2 && m.GetParameters()[1].ParameterType.IsInstanceOfType(commandDetails));
                    // A handler returning something other than ICommandResult cancels the command.
                    result = exMethod.Invoke(handler, new object[] { commandContext, commandDetails }) as ICommandResult
                             ?? CommandResult.Canceled("Canceled as handler returned no command result");
                }
                else
                {
                    _driverLogChannel.Warning($"Command Details (Node <{_essence.Pk}>) could not be constructed, canceling command <{command.CommandPk}>");
                    // The cancellation carries an empty message; the reason appears only in the
                    // warning above.
                    result = CommandResult.Canceled("");
                }
            }
            catch (Exception ex)
            {
                _driverLogChannel.Warning($"Unhandled Exception whilst processing command <{command.CommandPk}> for target path <{command.TargetTreePath}> against handler tied to node <{_essence.Pk}>", ex);
                // Exceptions thrown inside a handler arrive wrapped in TargetInvocationException
                // by MethodInfo.Invoke, so ex.Message here is the wrapper's message, not the
                // handler's.
                result = CommandResult.Canceled($"Canceled due to unhandled exception - {ex.Message}");
            }

            // Reached on every path after a details object was built, including handler failure,
            // so each processed command gets exactly one confirmation.
            _manager.ConfirmResponse(command.CommandPk, result.Status, result.Message);
            
            // Ping target node to check for any left over commands
            Activator.Set();
            
        }
    }
}
