/*
 * Keeps an in-memory cache of the method calls addressed to this driver and hands them to per-node
 * handler tasks. DoWork loads the calls and parameters whose versions lie past the manager
 * version, updates or removes cached entries, cancels calls past their time to live and pulses
 * Tasks when the cache changed. Handler tasks built by GetHandlerTasks ask GetNextCommandToProcess
 * for work and report through ConfirmProgress, ConfirmResponse and FailedToProcess, which write
 * status to the database. Two one-shot timers follow the earliest future activation and the
 * earliest expiration, so commandCalls is also read from timer threads.
 */
using Autofac;
using Autofac.Core;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Data;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Properties;
using Solrovia.Unison.Model;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
namespace Solrovia.Unison.Driver.Command.Manager
{
    internal class CommandManager : BaseManager, ICommandResponseProvider, IDisposable
    {
        private readonly IDriverContextInfo _driverInfo;
        private readonly IUnisonDataContextFactory _contextFactory;
        private readonly IUnisonTypeResolver _commandTypeResolver;
        private readonly ICommandCreator _commandCreator;
        private readonly ILifetimeScope _container;
        private readonly INodeSnapshotProvider nodeSnapshotProvider;
        private readonly ILogChannel log;
        private readonly Timer _nextCallTimer;
        private readonly Timer _checkExpiredCommandsTimer;
        /// <summary>
        /// Maps each command type key from the resolver to the TimeToLive of its schema decoration;
        /// filled once in the constructor and only read afterwards.
        /// </summary>
        private readonly Dictionary<int, TimeSpan> _commandExpirationLookup = new Dictionary<int, TimeSpan>();
        private readonly bool _isDebuggingTurnedOn;
        private readonly Timer _debugCallQueueTimer;
        /// <summary>
        /// Cached calls keyed by method call Pk; concurrent because timer callbacks run on
        /// thread-pool threads while DoWork and callers also read and write it.
        /// </summary>
        private readonly ConcurrentDictionary<int, CommandCall> commandCalls = new ConcurrentDictionary<int, CommandCall>();
        /// <summary>
        /// Five minutes, used for calls whose method has no entry in _commandExpirationLookup.
        /// </summary>
        private readonly TimeSpan TimeToLiveDefault = new TimeSpan(0, 5, 0);
        /// <summary>
        /// Limits the changes this manager reacts to to the MethodCall and MethodCallParam tables,
        /// the two tables UpdateCommandListing reads.
        /// </summary>
        public override ITableChangeFilter Filter { get; } = new ManagerTableChangeFilter(new[] { TableNames.MethodCall, TableNames.MethodCallParam });
        public CommandManager(
               IUnisonDataContextFactory factory,
               IChangeHandlerTaskRunner handlerTaskManager,
               IVersionProviderService versionProvider,
               ILifetimeScope container,
               IDriverLogger driverLogger,
               INodeSnapshotProvider nodeSnapshotProvider,
               DriverSchema schema,
               IDriverContextInfo info,
               CommandTypeResolver commandResolver,
               ICommandCreator commandCreator)
                   : base(handlerTaskManager, versionProvider)
        {
            _driverInfo = info;
            _contextFactory = factory;
            _commandTypeResolver = commandResolver;
            _commandCreator = commandCreator;
            _container = container;
            this.nodeSnapshotProvider = nodeSnapshotProvider;
            log = driverLogger.GetChannel(nameof(CommandManager));
            // Both scheduling timers start disabled with an infinite due time and are armed only
            // by the scheduling methods; the queue-logging timer fires every 60 seconds from
            // construction until Dispose.
            _nextCallTimer = new Timer(CommandReadyForExecution, null, Timeout.Infinite, Timeout.Infinite);
            _checkExpiredCommandsTimer = new Timer(CheckForExpiredCommands, null, Timeout.Infinite, Timeout.Infinite);
            _debugCallQueueTimer = new Timer(LogCallQueue, null, 60000, 60000);
            InitializeCommandExpirationLookup(schema, commandResolver);
        }
        /// <summary>
        /// For each resolver key, finds the schema command decoration for that exact type and
        /// records its TimeToLive; keys without a decoration get no entry and fall back to
        /// TimeToLiveDefault in AddOrUpdate.
        /// </summary>
        private void InitializeCommandExpirationLookup(DriverSchema schema, CommandTypeResolver commandResolver)
        {
            foreach (int pk in commandResolver.TypeKeys())
            {
                Type commandType = commandResolver.ResolveTypeFromKey(pk);
                Common.Decorations.TypeDecoration<Common.Schema.Decoration.CommandDecoration> decoratedCommand = schema.CommandRepository.Decorations
                    .FirstOrDefault(d => d.DecoratedType == commandType);
                if (decoratedCommand != null)
                {
                    _commandExpirationLookup.Add(pk, decoratedCommand.Decoration.TimeToLive);
                }
            }
        }
        /// <summary>
        /// Iterator, so nothing runs until the result is enumerated. Takes the concrete types
        /// registered in Autofac as ICommandHandler&lt;TNodeType&gt;, reads each closed
        /// ICommandHandler&lt;,&gt; they implement whose second argument is TNodeType, and keeps
        /// its first argument as a distinct command type. Yields nothing when no handler is
        /// registered, otherwise one CommandExecutionTask covering all those types.
        /// </summary>
        protected override IEnumerable<IHandlerTask> GetHandlerTasks<TNodeType>(INodeEssence node)
        {
            List<Type> commandHandlers = _container.ComponentRegistry
                .RegistrationsFor(new TypedService(typeof(ICommandHandler<TNodeType>)))
                .Select(r => r.Activator.LimitType)
                .ToList();
            if (!commandHandlers.Any())
            {
                yield break;
            }
            // The node snapshot is consulted only to put the node's name into the log line below.
            UnisonNode n = nodeSnapshotProvider.Get().Where(n1 => n1.Pk == node.Pk).FirstOrDefault();
            log.Debug($"Found {commandHandlers.Count} registered command handlers for node <{n.Name}>.");
            IEnumerable<Type> commandTypes = commandHandlers
                .SelectMany(r => r.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICommandHandler<,>) && i.GenericTypeArguments[1] == typeof(TNodeType)))
                .Where(i => i != null)
                .Select(i => i.GenericTypeArguments[0])
                .Distinct();
            CommandExecutionTask<TNodeType> task = new CommandExecutionTask<TNodeType>(node, this, _commandCreator, commandTypes, _container, log);
            yield return task;
        }
        /// <summary>
        /// The listing refresh runs before the expiry pass, so freshly loaded calls are checked
        /// too; Tasks is pulsed only when the refresh changed the cache.
        /// </summary>
        public override void DoWork()
        {
            bool versionUpdated = UpdateCommandListing();
            CancelExpiredCommands();
            if (versionUpdated)
            {
                Tasks.PulseAll();
            }
        }
        /// <summary>
        /// Clamps the percentage to 0–100 and stores it as an InProgress response text; for example
        /// 130 with message "copying" becomes "100% copying", and -5 with no message becomes "0%".
        /// </summary>
        public void ConfirmProgress(int methodPk, int percentage, string message = null)
        {
            percentage = Math.Max(0, Math.Min(100, percentage));
            string progress = string.IsNullOrWhiteSpace(message) ? $"{percentage}%" : $"{percentage}% {message}";
            using (var db = _contextFactory.NewContext())
            {
                db.RespondToMethodCall(methodPk, (int)MethodResponseStatus.InProgress, progress);
            }
        }
        public void ConfirmResponse(int methodPk, CommandResultStatus result, string message = null)
        {
            using (IUnisonDataContext db = _contextFactory.NewContext())
            {
                ConfirmResponse(db, methodPk, result.ToCommandStatus(), message);
            }
        }
        /// <summary>
        /// Writes the response for the call and, unless its method carries the MethodBroadcast
        /// flag, also a log entry; an unknown Pk only produces a supervisor warning and returns
        /// without writing anything.
        /// </summary>
        internal static void ConfirmResponse(IUnisonDataContext db, int methodCallPk, MethodResponseStatus result, string message = null)
        {
            MethodCall methodCall = db.MethodCalls.FirstOrDefault(m => m.Pk == methodCallPk);

            if (methodCall == null)
            {
                SupervisorLog.Warning($"Can not locate method call <{methodCallPk}> - can not confirm response <{result}>." + (string.IsNullOrWhiteSpace(message) ? string.Empty : $"\nMessage: <{message}>"), "ConfirmResponse");
                return;
            }

            Model.Entities.Method method = methodCall.Method;
            Model.Entities.Node node = methodCall.Node;
            Alarm alarm = methodCall.Alarm;
            AlarmType alarmType = alarm?.AlarmType;
            Cause cause = methodCall.Cause;
            Operator op = methodCall.Operator;
            db.RespondToMethodCall(methodCallPk, (int)result, message ?? string.Empty);
            // Missing alarm, alarm type, operator or cause are logged as 0 or empty, and a missing
            // operator name becomes Resources.SysOpName.
            if ((method.MethodFlags & (int)MethodFlags.MethodBroadcast) == 0)
            {
                db.LogMethodCall(methodCallPk,
                    (int)result,
                    message ?? string.Empty,
                    method.Pk,
                    method.Name,
                    node.Pk,
                    node.Name,
                    methodCall.SourceIp,
                    methodCall.ActivationDate,
                    alarm?.Pk ?? 0,
                    alarmType?.Pk ?? 0, alarmType?.Name ?? string.Empty,
                    op?.Pk ?? 0,
                    op?.Name ?? Resources.SysOpName,
                    cause?.Pk ?? 0,
                    cause?.Name ?? string.Empty,
                    methodCall.CauseText,
                    node.Label,
                    methodCall.LogType,
                    methodCall.LogName);
            }
        }
        private void DebugLogChangedMethods(IEnumerable<MethodCall> updatedMethods)
        {
            if (_isDebuggingTurnedOn)
            {
                List<Tuple<int, long, long?>> methodVersions = new List<Tuple<int, long, long?>>();
                methodVersions.AddRange(updatedMethods.Select(m => new Tuple<int, long, long?>(m.Pk, m.Version, m.MethodCallParams.Select(p => (long?)p.Version).DefaultIfEmpty().Max())));
            }
        }
        /// <summary>
        /// Deleted calls leave the cache; the rest are added or updated with their parameters.
        /// newCurrentVersion is raised to the highest version seen on a call or its parameters: a
        /// call at 110 with parameters at 105 and 130 raises it to 130.
        /// </summary>
        private void UpdateCommandList(ref long newCurrentVersion, List<MethodCall> updatedMethodCalls)
        {
            foreach (MethodCall updatedMethodCall in updatedMethodCalls)
            {
                long maxVersion;
                if (updatedMethodCall.IsDeleted)
                {
                    Remove(updatedMethodCall.Pk);
                    maxVersion = updatedMethodCall.Version;
                }
                else
                {
                    List<MethodCallParam> updatedMethodCallParams = updatedMethodCall.MethodCallParams.ToList();
                    AddOrUpdate(updatedMethodCall, updatedMethodCallParams);
                    maxVersion = updatedMethodCallParams.Count > 0 ? Math.Max(updatedMethodCallParams.Max(mp => mp.Version), updatedMethodCall.Version) : updatedMethodCall.Version;
                }

                newCurrentVersion = Math.Max(newCurrentVersion, maxVersion);
            }
        }
        /// <summary>
        /// Returns true only when at least one changed call was found. The target version is read
        /// under VersionLock; if it is not past ManagerVersion, no query runs. ManagerVersion ends
        /// at the largest version actually seen, which can exceed the target: from 100 with target
        /// 120, a call at 110 whose parameter is at 130 leaves it at 130.
        /// </summary>
        private bool UpdateCommandListing()
        {
            long newCurrentVersion;
            bool commandListUpdated = false;

            lock (VersionLock)
            {
                newCurrentVersion = VersionToProcess.Version;
                if (newCurrentVersion <= ManagerVersion)
                {
                    return commandListUpdated;
                }
            }

            using (UnisonDataTransaction transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
            {
                // Reads with uncommitted isolation in a fresh context; with proxy creation off,
                // navigation properties are only those loaded by the Include calls, which is why
                // Node, whose TreePath AddOrUpdate reads, is included.
                IUnisonDataContext db = transaction.Context;
                ((DbContext)db).Configuration.ProxyCreationEnabled = false;
                // A call qualifies when it belongs to this driver and its own version or any
                // parameter's version lies above ManagerVersion and at most the target, so a
                // parameter change alone reloads the whole call.
                List<MethodCall> updatedMethods = db.MethodCalls
                    .Include(m => m.Node)
                    .Include(m => m.SourceNode)
                    .Include(m => m.MethodCallParams)
                    .Include(m => m.Subscriber)
                    .Include(m => m.User)
                    .Where(m => m.DeviceFk == _driverInfo.DriverPk
                        && ((m.Version > ManagerVersion && m.Version <= newCurrentVersion)
                            || m.MethodCallParams.Any(mcp => mcp.Version > ManagerVersion && mcp.Version <= newCurrentVersion)))
                    .ToList();

                DebugLogChangedMethods(updatedMethods);
                if (updatedMethods.Count > 0)
                {
                    UpdateCommandList(ref newCurrentVersion, updatedMethods);

                    ScheduleForNextPendingCommand();

                    commandListUpdated = true;
                }
            }

            // Set even when no call matched, so the same range is not queried again.
            ManagerVersion = newCurrentVersion;

            return commandListUpdated;
        }
        /// <summary>
        /// Debug dump of each cached call's timing and processing fields; does nothing when the
        /// cache is empty.
        /// </summary>
        private void LogCallQueue(object context)
        {
            if (!commandCalls.Any())
            {
                return;
            }

            log.Debug($"The following calls are in the _calls queue: {string.Join(",", commandCalls.Keys)}");

            foreach (CommandCall call in commandCalls.Values)
            {
                log.Debug($"      <CommandPk={call.CommandPk}, CommandTypePk={call.CommandTypePk}, ActivationTime={call.ActivationTimeAt}, CanExpire={call.CanExpire}, ExpirationTime={call.ExpirationTimeAt}, IsProcessing={call.IsProcessing}, NextActivationTime={call.NextActivationTimeAt}>");
            }
        }
        /// <summary>
        /// Prefers calls targeting this node exactly; only when none exist at all, available or
        /// not, does it widen to calls whose target tree path begins with this node's tree path.
        /// Candidates are ordered by activation time and the first available one is taken. If
        /// HasProcessingStarted returns false for it, the whole search repeats; null means nothing
        /// is available.
        /// </summary>
        public CommandCall GetNextCommandToProcess(INodeEssence essence, List<Type> validCommandTypeKeys)
        {
            IEnumerable<int?> commandTypePks = validCommandTypeKeys.Select(type => _commandTypeResolver.ResolveKeyFromType(type));
            IOrderedEnumerable<CommandCall> targetedCommands = commandCalls.Values.Where(c => c.TargetNodePk == essence.Pk && commandTypePks.Contains(c.CommandTypePk)).OrderBy(c => c.ActivationTimeAt);
            if (!targetedCommands.Any())
            {
                targetedCommands = commandCalls.Values.Where(c => c.TargetTreePath.StartsWith(essence.TreePath) && commandTypePks.Contains(c.CommandTypePk)).OrderBy(c => c.ActivationTimeAt);
            }

            CommandCall commandCall = targetedCommands.FirstOrDefault(c => c.IsAvailableForProcessing());
            if (commandCall != null)
            {
                if (!commandCall.HasProcessingStarted())
                {
                    return GetNextCommandToProcess(essence, validCommandTypeKeys);
                }
            }
            return commandCall;
        }
        /// <summary>
        /// Marks the call failed and re-arms both timers against the updated cache state.
        /// </summary>
        public void FailedToProcess(CommandCall commandCall)
        {
            commandCall.SetProcessingAsFailed();

            ScheduleForNextPendingCommand();

            ScheduleNextExpiredCommandCheck();
        }
        /// <summary>
        /// An existing entry is updated in place; a new one takes its time to live from
        /// _commandExpirationLookup by MethodFk, or five minutes, and its target tree path from the
        /// included Node.
        /// </summary>
        private void AddOrUpdate(MethodCall methodCall, IEnumerable<MethodCallParam> methodCallParams)
        {
            if (commandCalls.TryGetValue(methodCall.Pk, out CommandCall cachedCommandCall))
            {
                cachedCommandCall.Update(methodCall, methodCallParams);
                return;
            }

            if (!_commandExpirationLookup.TryGetValue(methodCall.MethodFk, out TimeSpan timeToLive))
            {
                timeToLive = TimeToLiveDefault;
            }

            CommandCall command = new CommandCall(
                methodCall.Pk,
                methodCall.MethodFk,
                methodCall.AlarmFk,
                methodCall.Node.TreePath,
                methodCall.Subscriber?.HostMachineFk,
                timeToLive,
                methodCall,
                methodCallParams);
            commandCalls.TryAdd(methodCall.Pk, command);
        }
        /// <summary>
        /// Removing a Pk that is not cached does nothing.
        /// </summary>
        private void Remove(int methodPk)
        {
            commandCalls.TryRemove(methodPk, out CommandCall c);
        }
        /// <summary>
        /// Picks the cached call with the earliest NextActivationTimeAt strictly after now and arms
        /// the timer once for that moment; with no such call the timer is disabled.
        /// </summary>
        private void ScheduleForNextPendingCommand()
        {
            DateTime now = DateTime.UtcNow;
            CommandCall nextPendingCommand = commandCalls.Values
                .Where(c => c.NextActivationTimeAt > now)
                .OrderBy(c => c.NextActivationTimeAt)
                .FirstOrDefault();

            if (nextPendingCommand != null)
            {
                TimeSpan span = nextPendingCommand.NextActivationTimeAt - now;

                // Keep the next scheduled execution time under the chosen timer max value.
                if (span.TotalMilliseconds > uint.MaxValue - 2L)
                {
                    // uint.MaxValue - 3 is 4294967292 ms, about 49.7 days, which Timer.Change
                    // accepts; when a clamped timer fires, CommandReadyForExecution reschedules,
                    // so a far call is reached in several steps.
                    span = TimeSpan.FromMilliseconds(uint.MaxValue - 3L);
                }

                _nextCallTimer.Change(span, Timeout.InfiniteTimeSpan);
            }
            else
            {
                _nextCallTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }
        /// <summary>
        /// Re-arms for the next pending call before pulsing Tasks.
        /// </summary>
        private void CommandReadyForExecution(object context)
        {
            ScheduleForNextPendingCommand();

            Tasks.PulseAll();
        }
        /// <summary>
        /// Takes a ToList snapshot of the idle, expirable, active calls past ExpirationTimeAt,
        /// cancels each, then re-arms the expiry timer.
        /// </summary>
        private void CancelExpiredCommands()
        {
            DateTime now = DateTime.UtcNow;
            commandCalls.Values
                .Where(c => !c.IsProcessing && c.CanExpire && c.IsInActiveState && c.ExpirationTimeAt < now)
                .ToList()
                .ForEach(CancelCommand);

            ScheduleNextExpiredCommandCheck();
        }
        /// <summary>
        /// Proceeds only when HasProcessingStarted returns true; the cancel is written as a
        /// Canceled response, and if writing throws, the call is marked failed instead.
        /// </summary>
        private void CancelCommand(CommandCall command)
        {
            if (!command.HasProcessingStarted())
            {
                return;
            }

            try
            {
                ConfirmResponse(command.CommandPk, CommandResultStatus.Canceled, String.Empty);
            }
            catch
            {
                command.SetProcessingAsFailed();
            }
        }
        private void CheckForExpiredCommands(object context)
        {
            Activator.Set();
        }
        /// <summary>
        /// Uses the same idle, expirable, active filter as CancelExpiredCommands. If the earliest
        /// expiration is still ahead, the timer is armed once for it; if it has passed, the timer
        /// stops and Activator is set at once; with no such calls the timer is disabled.
        /// </summary>
        private void ScheduleNextExpiredCommandCheck()
        {
            List<CommandCall> expirableCommands = commandCalls.Values
                .Where(c => !c.IsProcessing && c.CanExpire && c.IsInActiveState)
                .ToList();

            if (!expirableCommands.Any())
            {
                _checkExpiredCommandsTimer.Change(Timeout.Infinite, Timeout.Infinite);
                return;
            }

            DateTime expiredCommandTime = expirableCommands.Min(c => c.ExpirationTimeAt);
            DateTime now = DateTime.UtcNow;

            if (expiredCommandTime > now)
            {
                TimeSpan span = expiredCommandTime - now;

                // Keep the next scheduled execution time under the chosen timer max value.
                if (span.TotalMilliseconds > uint.MaxValue - 2L)
                {
                    span = TimeSpan.FromMilliseconds(uint.MaxValue - 3L);
                }

                _checkExpiredCommandsTimer.Change(span, Timeout.InfiniteTimeSpan);
            }
            else
            {
                _checkExpiredCommandsTimer.Change(Timeout.Infinite, Timeout.Infinite);
                Activator.Set();
            }
        }
        /// <summary>
        /// Each timer is stopped before it is disposed.
        /// </summary>
        public void Dispose()
        {
            _nextCallTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _nextCallTimer.Dispose();

            _checkExpiredCommandsTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _checkExpiredCommandsTimer.Dispose();

            _debugCallQueueTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _debugCallQueueTimer.Dispose();
        }
    }
}
