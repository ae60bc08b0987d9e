using System;
using System.Linq;
using Autofac;
using Autofac.Core;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Command.Manager;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    /// <summary>
    /// Registers the node type's aggregate handler against each IHandler sub-interface it
    /// implements, straight into the running container's registry.
    /// </summary>
    internal class AggregateHandlerProcessor
  {
    private static readonly Type commandHandlerType = typeof(CommandHandler<,>);
    private static readonly Type commandFuncType = typeof(Func<,,>);

    private readonly IComponentRegistry _componentRegistry;
    private readonly ILifetimeScope _container;

    public AggregateHandlerProcessor(ILifetimeScope container)
    {
      _container = container;
      _componentRegistry = container.ComponentRegistry;
    }

    /// <summary>
    /// Calls the generic method by its name through reflection, so renaming CheckAndRegisterFor
    /// breaks this lookup without a compile error.
    /// </summary>
    public void CheckAndRegister(Type nodeType)
    {
      var thisType = typeof(AggregateHandlerProcessor);
      var methodInfo = thisType.GetMethod("CheckAndRegisterFor");
      var genericMethodInfo = methodInfo.MakeGenericMethod(nodeType);
      genericMethodInfo.Invoke(this, null);
    }

    public void CheckAndRegisterFor<TNodeType>()
    {
      // Nodes with no aggregate handler registered are skipped.
      if(!_container.IsRegistered<IAggregateHandler<TNodeType>>()) { return; }

      var builder = new ContainerBuilder();

      var handlerType = typeof(IHandler<TNodeType>);
      var commandExecutionHandlerType = typeof(ICommandExecutionHandler<TNodeType>);

      //Resolve Aggregate
      var aggregateContainer = _container.Resolve<IAggregateHandler<TNodeType>>();
      // The factory is invoked once, so every supported interface below shares this single handler
      // instance.
      var aggHandler = aggregateContainer.HandlerFunc.Invoke();

      //Loop through all handlers that we support & register them with this container

      var supportedHandlerTypes = aggHandler
        .GetType().GetInterfaces()
        .Where(t => handlerType.IsAssignableFrom(t) && (t != handlerType));

      // Each IHandler<TNodeType> sub-interface is handled, but IHandler<TNodeType> itself is
      // excluded.
      foreach(var suppportedHandlerType in supportedHandlerTypes)
      {
        //Check for particular command execution handler, if so - dynamically register each command
        if(commandExecutionHandlerType.IsAssignableFrom(suppportedHandlerType))
        {
          // For each supported command, a CommandHandler<command, node> is registered and given
          // the handler's executor as its Func<ICommandContext, command, ICommandResult>
          // constructor argument.
          var commandHandler = (ICommandExecutionHandler<TNodeType>)aggHandler;

          foreach(var commandType in commandHandler.SupportedCommands)
          {
            var concreteHandlerType = commandHandlerType.MakeGenericType(commandType, typeof(TNodeType));

            //Get the expected factory type
            var factoryType = commandFuncType.MakeGenericType(typeof(ICommandContext), commandType, typeof(ICommandResult));

            //Get its function from the handler
            var factory = commandHandler.ExecutorFor(commandType);

            //Get the command handler to resolve these items  (e.g. CommandHandler<UpdateValue, T>)
            builder.RegisterType(concreteHandlerType)
             .AsImplementedInterfaces()
             .WithParameter(new TypedParameter(factoryType, factory));
          }
        }
        else
        {
          builder.RegisterInstance(aggHandler).As(suppportedHandlerType).SingleInstance();
        }
      }

      //Now, register the handlers against this container using the registry
      builder.Update(_componentRegistry);
    }
  }
}
