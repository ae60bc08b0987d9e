using System;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Driver.Schedules;
using Solrovia.Unison.Driver.Schedules.Manager;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Contains driver behaviour writer extensions related to scheduling.
    /// </summary>
    public static class ScheduleDriverBehaviourWriterExtensions
    {
        /// <summary>
        /// Registers a calendar change event handler that will be used to inform that given calendar
        /// synchronisations have occurred. Note that the method makes use of the identified
        /// type and registers this as an implementation of <see cref="ICalendarChangeHandler{TNode}"/>.
        /// </summary>
        /// <typeparam name="TNode">Target node type.</typeparam>
        /// <typeparam name="THandler">Concrete implementation of handler interface/type.</typeparam>
        /// <param name="bw">Driver dependency register instance.</param>
        public static void CalendarChangeHandler<TNode, THandler>(this IDriverBehaviourWriter bw)
            where THandler : ICalendarChangeHandler<TNode>
        {
            // Registered by type, so the container builds a new handler per resolve and can inject
            // its constructor dependencies.
            bw.RegisterType<THandler>().As<ICalendarChangeHandler<TNode>>();
        }

        /// <summary>
        /// Registers a calendar update event handler that will be used to inform that given calendar
        /// synchronisations have occurred. Note that the method uses the identified functor to
        /// create the inner type instance, registered as an implementation of <see cref="ICalendarChangeHandler{TNode}"/>.
        /// Add delegates to any functions that are of interest.
        /// </summary>
        /// <typeparam name="TNode">Target node type.</typeparam>
        /// <param name="bw">Driver dependency register instance.</param>
        /// <param name="registeredFunctions">Delegate for registering functions.</param>
        public static void CalendarChangeHandler<TNode>(this IDriverBehaviourWriter bw,
                                                        Action<ICalendarChangeHandlerFunctions> registeredFunctions)
        {
            // The caller fills in only the delegates it cares about; any left null make the
            // handler throw NotSupportedException when called.
            var holder = new CalendarChangeHandlerFunctions();
            registeredFunctions(holder);
            // One shared instance is registered, so every node scope resolves the same handler and
            // the same delegates.
            var instance = new Schedules.Manager.CalendarChangeHandler<TNode>(holder);
            bw.RegisterInstance<ICalendarChangeHandler<TNode>>(instance);
        }

        /// <summary>
        /// Registers a schedule change event handler that will be used to inform that given schedule
        /// changes have occurred. Note that the method makes use of the identified
        /// type and registers this as an implementation of <see cref="IScheduleChangeHandler{TNode}"/>.
        /// </summary>
        /// <typeparam name="TNode">Target node type.</typeparam>
        /// <typeparam name="THandler">Concrete implementation of handler interface/type.</typeparam>
        /// <param name="bw">Driver dependency register instance.</param>
        // ReSharper disable once InconsistentNaming
        public static void ScheduleChangeHandler<TNode, THandler>(this IDriverBehaviourWriter bw)
            where THandler : IScheduleChangeHandler<TNode>
        {
            bw.RegisterType<THandler>().As<IScheduleChangeHandler<TNode>>();
        }

        /// <summary>
        /// Registers a schedule change event handler that will be used to inform that given schedule
        /// changes have occurred. Note that the method uses the identified functor to
        /// create the inner type instance, registered as an implementation of <see cref="IScheduleChangeHandler{TNode}"/>.
        /// Add delegates to any functions that are of interest.
        /// </summary>
        /// <typeparam name="TNode">Target node type.</typeparam>
        /// <param name="bw">Driver dependency register instance.</param>
        /// <param name="registeredFunctions">Delegate for registering functions.</param>
        // ReSharper disable once InconsistentNaming
        public static void ScheduleChangeHandler<TNode>(this IDriverBehaviourWriter bw,
                                                        Action<IScheduleChangeHandlerFunctions> registeredFunctions)
        {
            // Delegates left null are not called; the Update delegate is wrapped to hand over a
            // ScheduleChangeSet instead of the base change set.
            var holder = new ScheduleChangeHandlerFunctions();
            registeredFunctions(holder);
            var instance = new Schedules.Manager.ScheduleChangeHandler<TNode>(holder);
            // Registered as a single instance shared by every node scope.
            bw.RegisterInstance<IScheduleChangeHandler<TNode>>(instance);
        }
    }
}
