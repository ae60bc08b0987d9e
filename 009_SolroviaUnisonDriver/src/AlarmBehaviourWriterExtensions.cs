using System;
using Solrovia.Unison.Driver.Alarms;
using Solrovia.Unison.Driver.Alarms.Manager;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Unison Driver AlarmBehaviourWriter extenisions class
    /// </summary>
    public static class AlarmBehaviourWriterExtensions
    {
        /// <summary>
        /// Alarm changes handler
        /// </summary>
        /// <typeparam name="TNode">The node type which specifies what type of alarm changes handler must be registered against</typeparam>
        /// <typeparam name="THandler">The <see cref="IAlarmChangeHandler{TNode}"/> implementation to use as the alarm changes handler</typeparam>
        public static void AlarmChangeHandler<TNode, THandler>(this IDriverBehaviourWriter bw) where THandler : IAlarmChangeHandler<TNode>
        {
            // The handler is resolved from the container, so THandler may take its own constructor
            // dependencies; it is registered only under the closed IAlarmChangeHandler of TNode.
            bw.RegisterType<THandler>().As<IAlarmChangeHandler<TNode>>();
        }

        /// <summary>
        /// Alarm changes handler
        /// </summary>
        /// <typeparam name="TNode">The node type which specifies what type of alarm changes handler must be registered against</typeparam>
        /// <param name="bw">The driver behaviour that we are working with</param>
        /// <param name="registeredFunctions">Alarm handler methods to register</param>
        public static void AlarmChangeHandler<TNode>(this IDriverBehaviourWriter bw, Action<IAlarmChangeHandlerFunctions> registeredFunctions)
        {
            var functions = new AlarmChangeHandlerFunctions();
            // The caller fills in Synchronize and Update before the handler is built; any delegate
            // left unset stays null.
            registeredFunctions(functions);

            var handler = new AlarmChangeHandler<TNode>(functions);

            // One shared instance serves every node of type TNode, so the delegates must not keep
            // per-node state.
            bw.RegisterInstance<IAlarmChangeHandler<TNode>>(handler);
        }
    }
}
