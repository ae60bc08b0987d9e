/*
 * Runs per node to push the active calendar to that node when the manager's version has moved past
 * what the node last got. TaskHandler checks versions, gets a node context, resolves the driver's
 * ICalendarChangeHandler in a node lifetime scope and calls Synchronize. The stored version is
 * updated only when that succeeds.
 */
using System;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.Version;

namespace Solrovia.Unison.Driver.Schedules.Manager
{
    internal class CalendarChangeHandlerTask<TNodeType> : BaseHandlerTask
    {
        /// <summary>
        /// Adding the node type name gives each generic instantiation its own log channel.
        /// </summary>
        private static readonly string _loggerChannelName =
            "Driver.Schedules CalendarChangeHandlerTask<" + typeof(TNodeType).Name + ">";

        private readonly ScheduleManager _manager;
        private readonly Driver.INodeContextProvider _contextAllocator;

        internal CalendarChangeHandlerTask(
            ScheduleManager manager,
            IVersion version,
            Driver.INodeContextProvider contextAllocator,
            ILifetimeScope container,
            IDriverLogger logger,
            IDriverLevelCodeHandler handler) : base(version, logger.GetChannel(_loggerChannelName), handler, container)
        {
            _manager = manager;
            _contextAllocator = contextAllocator;
            // The base class calls this delegate as the task's unit of work.
            OnWorkAction = TaskHandler;

            // ready for logging for this factory.
            DriverCodeHandler.SetDriverLogChannel(logger.GetChannel(_loggerChannelName));
        }

        private bool TaskHandler()
        {
            // The manager version and active calendar are read once into locals, so the check and
            // the later version update use the same pair.
            var managerVersion = _manager.ManagerVersion;
            var active = _manager.Active;

            if (!CurrentVersion.RequiresProcessing(active.Version, managerVersion))
            {
                // Nothing new to push counts as success.
                return true;
            }

            // get relevant node context to use
            var nc = _contextAllocator.For(Node);
            if (nc == null)
            {
                // Without a context for this node, the task reports failure and the version stays
                // as it was.
                return false;
            }

            var success = ProcessChanges(nc);

            // if anything to process, update version
            if (success)
            {
                CurrentVersion.Update(active.Version, managerVersion, null);
            }

            return success;
        }

        private bool ProcessChanges(INodeContext nc)
        {
            ICalendarChangeHandler<TNodeType> scm;

            using (var nodescope = BeginLifetimeScope(nc))
            {
                // The handler is resolved in a scope begun for this node context, so its
                // dependencies belong to the node, and the scope is disposed once Synchronize
                // returns.
                scm = nodescope.Resolve<ICalendarChangeHandler<TNodeType>>();

                // go for the push..
                return DriverCodeHandler.HandleWithoutRethrow(() => scm.Synchronize(nc, _manager.Active),
                                                              "Synchronize");
            }
        }
    }
}
