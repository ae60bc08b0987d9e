/*
 * Keeps an in-memory cache of per-node status values and disarm masks for this driver and writes
 * each status change to the database through SetNodeStatusValue, either at once or after a
 * per-term delay. Mask commands, define/undefine requests and status reads work on the shared
 * _records map under _recordsLock. The database write of one status is serialised by an interned
 * per-node-and-status string lock. Delay settings come from Term rows picked up by
 * DatabaseVersionChanged, and delayed writes wait in _delayedStatusWrites until a 300 ms timer
 * flushes those past their deadline. Mask and define paths re-write cached values only for nodes
 * marked defined, and defining a node replays its cached values before DefineNodes is called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Transactions;
using System.Timers;
using IsolationLevel = System.Transactions.IsolationLevel;

using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Data;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Status.Disarm.Manager;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Status.Engine
{
    /// <summary>
    /// Implements status reading and writing, mask command handling and Term table change
    /// notifications in one object, so all three share the same record cache and delay table.
    /// </summary>
    internal class StatusEngine
        : IStatusProvider, IMaskCommandProcessor, IDatabaseChangeSubscription
    {
        /// <summary>
        /// Creates a fresh data context for every transaction; no context is held between calls.
        /// </summary>
        private readonly IUnisonDataContextFactory _contextFactory;
        private readonly IStatusResolver _resolver;
        /// <summary>
        /// Status pk of the GlobalNodeStatuses.Undefined definition, resolved once in the
        /// constructor; it is excluded from term delay tracking and passed to DefineNodes and
        /// UndefineNodes.
        /// </summary>
        private readonly int _undefinedStatusPk;
        /// <summary>
        /// Pk of this driver, used to limit term scanning to nodes whose DeviceFk is this driver.
        /// </summary>
        private readonly int _ourDevicePk;
        /// <summary>
        /// Cache of node status state keyed by node pk. Entries are added on first use by mask
        /// commands, define requests or status writes and are not removed here, so an undefine only
        /// flags them.
        /// </summary>
        private readonly ConcurrentDictionary<int, NodeStatusRecord> _records =
            new ConcurrentDictionary<int, NodeStatusRecord>();

        // We need to lock all records when we are performing status reading/writing/defining/undefining etc.
        // Tried doing more granular locking but performance is slightly better if we just lock everything.
        private readonly object _recordsLock = new object();

        /// <summary>
        /// Increment and decrement delays in seconds per (node pk, event pk), taken from plain Term
        /// rows; a missing key means writes for that pair go to the database at once.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<int, int>, StatusDelayDetail> _delayRecords =
            new ConcurrentDictionary<Tuple<int, int>, StatusDelayDetail>();

        /// <summary>
        /// Mutable pair so DatabaseVersionChanged can change one direction in place.
        /// </summary>
        private class StatusDelayDetail
        {
            public int IncDelay { get; set; }
            public int DecDelay { get; set; }
        }

        /// <summary>
        /// Highest Term version already applied; only terms above it are read on the next change
        /// notification.
        /// </summary>
        private long _lastTermVersion = 0;

        /// <summary>
        /// A pending database write for one node/status pair. It holds the StatusRecord itself
        /// rather than a copy of the value, so the flush writes whatever Data that record holds at
        /// flush time.
        /// </summary>
        private class DelayedStatusWrite
        {
            /// <summary>
            /// Start of the current delay period; UpdateDelay measures from it, ResetDelay restarts
            /// it.
            /// </summary>
            private DateTime _createTime;
            /// <summary>
            /// Compared against DateTime.UtcNow by the flush timer, so both sides are in UTC.
            /// </summary>
            public DateTime DelayedUntil { get; private set; }
            public int NodePk { get; private set; }
            public int EventPk { get; private set; }
            /// <summary>
            /// True when the pending change raises the value, so a later change to only IncDelay or
            /// only DecDelay reaches the right entries.
            /// </summary>
            public bool IsIncrement { get; private set; }

            public StatusRecord SatusRecord { get; private set; }
            /// <summary>
            /// Visibility priority passed through to SetNodeStatusValue; null when the decoration's
            /// visibility does not cover the value.
            /// </summary>
            public int? ModePriority { get; private set; }

            public DelayedStatusWrite(int nodePk, int eventPk, int delay, bool increment, StatusRecord statusRecord,
                int? modePriority)
            {
                this._createTime = DateTime.UtcNow;
                this.NodePk = nodePk;
                this.EventPk = eventPk;
                this.ModePriority = modePriority;
                this.SatusRecord = statusRecord;
                this.IsIncrement = increment;
                this.DelayedUntil = this._createTime.AddSeconds(delay);
            }

            /// <summary>
            /// Called when another change to the same pair arrives while one is pending: the period
            /// restarts from now with the new delay and direction, so rapid changes keep pushing
            /// the write out.
            /// </summary>
            public void ResetDelay(int delay, bool increment, int? modePriority)
            {
                this._createTime = DateTime.UtcNow;
                this.IsIncrement = increment;
                this.ModePriority = modePriority;
                this.DelayedUntil = this._createTime.AddSeconds(delay);
            }

            /// <summary>
            /// Keeps the original start time and only swaps the delay. Example: created at t with
            /// 30 s, UpdateDelay(5) gives t+5 s, which may already be past so the next timer tick
            /// writes it; UpdateDelay(0) makes it due at once.
            /// </summary>
            public void UpdateDelay(int delay)
            {
                this.DelayedUntil = this._createTime.AddSeconds(delay);
            }
        }

        /// <summary>
        /// Pending delayed writes, at most one per node/status pair because DelayStatusWrite reuses
        /// an existing entry; guarded by _delayStatusWritesLock.
        /// </summary>
        private readonly List<DelayedStatusWrite> _delayedStatusWrites = new List<DelayedStatusWrite>();
        private readonly object _delayStatusWritesLock = new object();
        /// <summary>
        /// Created by the first delayed write and then left running, ticking every 300 ms.
        /// </summary>
        private Timer _delayStausWriteTimer;

        /// <summary>
        /// Limits change notifications to the Term table, which is where DatabaseVersionChanged
        /// reads delay settings.
        /// </summary>
        public ITableChangeFilter Filter { get; } =
            new CustomTableChangeFilter(new string[] {TableNames.Term});

        /// <summary>
        /// Subscribes to the monitor as the last step, after every field used by
        /// DatabaseVersionChanged has been set.
        /// </summary>
        public StatusEngine(IUnisonDataContextFactory contextFactory,
            IStatusResolver statusResolver,
            ITableChangeMonitor monitor,
            IDriverContextInfo info)
        {
            _contextFactory = contextFactory;
            _resolver = statusResolver;
            // A resolved pk of 0 makes later define and undefine calls throw.
            var undefinedProperty = PropertyHelper.FindProperty<GlobalNodeStatuses>(p => p.Undefined);
            _undefinedStatusPk = _resolver.FindStatusDefinition(undefinedProperty).Status.Pk;
            _ourDevicePk = info.DriverPk;

            monitor.Subscribe(this);
        }

        #region IStatusProvider

        public void UndefineStatuses(int nodePk)
        {
            UndefineStatusesOnNode(nodePk);
        }

        public void DefineStatuses(int nodePk, bool recursive)
        {
            DefineStatusesOnNode(nodePk, recursive);
        }

        /// <summary>
        /// Reads only the cached value; the private overload explains the default fallback.
        /// </summary>
        public int GetEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo)
        {
            return GetEventStatus(nodePk, _resolver.FindStatusDefinition(nodeStatusPropertyInfo));
        }

        public Event SetEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, int status, string message,
            string cookie, DateTime eventTime)
        {
            var statusDefinition = _resolver.FindStatusDefinition(nodeStatusPropertyInfo);
            // Inverted definitions flip the caller's value before it is cached or written: 0
            // becomes 1 and any other value, e.g. 5, becomes 0.
            if (statusDefinition.Invert)
                status = status == 0 ? 1 : 0;
            return SetEventStatus(nodePk, statusDefinition, status, message, cookie, eventTime);
        }

        public Event ToggleEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, string message, string cookie,
            DateTime eventTime)
        {
            return ToggleEventStatus(nodePk, _resolver.FindStatusDefinition(nodeStatusPropertyInfo), message, cookie,
                eventTime);
        }

        /// <summary>
        /// Any exception from resolving the definition, looking up the node or writing to the
        /// database is swallowed; the caller only sees false and a null event.
        /// </summary>
        public bool TrySetEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, int status, string message,
            string cookie, DateTime eventTime,
            out Event statusEvent)
        {
            try
            {
                statusEvent = SetEventStatus(nodePk, nodeStatusPropertyInfo, status, message, cookie, eventTime);
                return true;
            }
            catch
            {
                statusEvent = null;
                return false;
            }
        }

        /// <summary>
        /// On failure value is 0, which need not match the definition's default value.
        /// </summary>
        public bool TryGetEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, out int value)
        {
            try
            {
                value = GetEventStatus(nodePk, nodeStatusPropertyInfo);
                return true;
            }
            catch
            {
                value = 0;
                return false;
            }
        }

        /// <summary>
        /// Same catch-all pattern as TrySetEventStatus: any failure gives false and a null event.
        /// </summary>
        public bool TryToggleEventStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo, string message,
            string cookie, DateTime eventTime, out Event statusEvent)
        {
            try
            {
                statusEvent = ToggleEventStatus(nodePk, nodeStatusPropertyInfo, message, cookie, eventTime);
                return true;
            }
            catch
            {
                statusEvent = null;
                return false;
            }
        }

        /// <summary>
        /// Hiding and unhiding work on the node's plain Term row rather than the cache; see the
        /// StatusDefinition overloads.
        /// </summary>
        public void HideStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo)
        {
            HideStatus(nodePk, _resolver.FindStatusDefinition(nodeStatusPropertyInfo));
        }

        public void UnhideStatus(int nodePk, PropertyInfo nodeStatusPropertyInfo)
        {
            UnhideStatus(nodePk, _resolver.FindStatusDefinition(nodeStatusPropertyInfo));
        }

        #endregion

        #region IMaskCommandProcessor

        /// <summary>
        /// Applies a system (area) or node disarm mask command to the node's record and re-writes
        /// its statuses with the new mask flags. Returns a NodeDisarmRecord for the node, or null
        /// when a different mask of the same kind is still in force after the update.
        /// </summary>
        public NodeDisarmRecord ProcessCommand(MaskCommand command)
        {
            NodeDisarmRecord record;
            lock (_recordsLock)
            {
                NodeStatusRecord nodeRecord;
                // A mask may arrive before the node has been defined or written, so a bare record
                // is built from the command's path; it stays undefined until DefineStatuses runs.
                if (!_records.TryGetValue(command.NodePK, out nodeRecord))
                {
                    nodeRecord = new NodeStatusRecord {NodePk = command.NodePK, NodePath = command.NodePath};
                    _records.TryAdd(command.NodePK, nodeRecord);
                }

                // MaskVersion only moves forward, even when this command is older than the current
                // mask.
                nodeRecord.MaskVersion = Math.Max(nodeRecord.MaskVersion, command.Version);

                if (command.IsDeleted)
                {
                    // Removal only clears the mask when its method call matches, so a delete for a
                    // mask that has since been replaced leaves the newer one in place.
                    RemoveMask(nodeRecord, command);
                }
                else
                {
                    // UpdateMask returns the mask that lost: either the replaced older mask or,
                    // for a stale command, the command itself.
                    var deleteCommand = UpdateMask(nodeRecord, command);

                    if (deleteCommand != null)
                    {
                        // The losing mask's MethodCalls row is flagged IsDeleted so it is not kept
                        // alongside the mask now in force; a missing or already deleted row needs
                        // no save.
                        using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                        {
                            var methodCall = transaction.Context.MethodCalls
                                .FirstOrDefault(m => m.Pk == deleteCommand.MethodCallPk);
                            if (methodCall != null && !methodCall.IsDeleted)
                            {
                                methodCall.IsDeleted = true;
                                transaction.Context.SaveChanges();
                            }
                            transaction.Commit();
                        }
                    }
                }

                // True when another mask of this kind is still current after the update or
                // removal, e.g. a stale command with version 3 against a mask with version 5; the
                // node's flags are then left as they are.
                if ((command.IsSystem && nodeRecord.SystemMask != null && nodeRecord.SystemMask != command)
                    || (!command.IsSystem && nodeRecord.NodeMask != null && nodeRecord.NodeMask != command))
                {
                    record = null;
                }
                else
                {
                    // Each masked definition needs a StatusRecord so its masked flag has somewhere
                    // to live, even if the status was never written.
                    foreach (var def in command.MaskedStatusDefinitions)
                    {
                        if (!nodeRecord.StatusRecords.ContainsKey(def))
                            nodeRecord.StatusRecords.TryAdd(def, new StatusRecord {Definition = def});
                    }

                    // Flags are recomputed for every status on the node, not only the listed ones,
                    // so statuses dropped from a mask become unmasked. Matching is by Decoration,
                    // so definitions sharing a decoration are masked together; a delete command
                    // clears the flag for all of them.
                    foreach (var statusRecord in nodeRecord.StatusRecords.Values)
                    {
                        if (command.IsSystem)
                            statusRecord.SystemMasked = !command.IsDeleted &&
                                                        command.MaskedStatusDefinitions.Any(
                                                            s => s.Decoration == statusRecord.Definition.Decoration);
                        else
                            statusRecord.NodeMasked = !command.IsDeleted && command.MaskedStatusDefinitions
                                .Any(s => s.Decoration == statusRecord.Definition.Decoration);

                        // Re-writes the current value so the new Masked flag reaches the database;
                        // this does nothing while the node is undefined.
                        SetEventStatusMask(nodeRecord, statusRecord);
                    }

                    // The two disarm statuses report the mask state itself: DisarmedByArea is 1
                    // while a system mask exists, and Disarmed carries the node mask's MaskMode
                    // and message, or 0 when there is no node mask.
                    if (nodeRecord.IsDefined)
                    {
                        SetEventStatus(nodeRecord.NodePk, MaskCommandHelper.DisarmedByAreaStatusDefinition,
                            nodeRecord.HasSystemMask ? 1 : 0, string.Empty, string.Empty, DateTime.Now);

                        if (nodeRecord.HasNodeMask)
                            SetEventStatus(nodeRecord.NodePk, MaskCommandHelper.DisarmedStatusDefinition,
                                (int) nodeRecord.NodeMask.MaskMode, nodeRecord.NodeMask.MaskMessage, string.Empty,
                                DateTime.Now);
                        else
                            SetEventStatus(nodeRecord.NodePk, MaskCommandHelper.DisarmedStatusDefinition,
                                0, string.Empty, string.Empty, DateTime.Now);
                    }
                    else
                    {
                        // if the node isn't defined, set the data anyway so that when the source it defined the values will be correct
                        foreach (var statusRecord in nodeRecord.StatusRecords.Values)
                        {
                            // Only statuses that already hold data are updated; a disarm status
                            // never written stays without data, and DefineStatusesOnNode writes it
                            // instead.
                            if (statusRecord.Data == null) continue;

                            if (statusRecord.Definition == MaskCommandHelper.DisarmedByAreaStatusDefinition)
                                statusRecord.Data.Value = nodeRecord.HasSystemMask ? 1 : 0;
                            else if (statusRecord.Definition == MaskCommandHelper.DisarmedStatusDefinition)
                            {
                                if (nodeRecord.HasNodeMask)
                                {
                                    statusRecord.Data.Value = (int) nodeRecord.NodeMask.MaskMode;
                                    statusRecord.Data.Message = nodeRecord.NodeMask.MaskMessage;
                                }
                                else
                                {
                                    statusRecord.Data.Value = 0;
                                    statusRecord.Data.Message = string.Empty;
                                }
                            }
                        }
                    }

                    // Built inside the lock, after all flags and disarm values have been set.
                    record = new NodeDisarmRecord(nodeRecord);
                }
            }

            return record;
        }

        /// <summary>
        /// Re-sends a status's current value through SetEventStatus, or the decoration default with
        /// empty message and cookie and the current local time when nothing is cached. Used after
        /// mask flags change or a node is defined, so the stored Masked flag and visibility follow
        /// the cache. Skipped for undefined nodes and null records.
        /// </summary>
        private void SetEventStatusMask(NodeStatusRecord nodeRecord, StatusRecord statusRecord)
        {
            if (!nodeRecord.IsDefined)
                return;

            if (statusRecord == null)
                return;

            var statusData = statusRecord.Data;
            if (statusData == null)
            {
                statusData = new StatusData();
                statusData.Value = statusRecord.Definition.Decoration.GetDefaultValue();
                statusData.Message = string.Empty;
                statusData.Cookie = string.Empty;
                statusData.Time = DateTime.Now;
            }

            SetEventStatus(nodeRecord.NodePk, statusRecord.Definition, statusData.Value, statusData.Message, statusData.Cookie, statusData.Time);
        }

        /// <summary>
        /// Stores the command in the slot for its kind; system and node masks are independent of
        /// each other.
        /// </summary>
        private void SetMask(NodeStatusRecord record, MaskCommand command)
        {
            if (command.IsSystem)
                record.SystemMask = command;
            else
                record.NodeMask = command;
        }

        /// <summary>
        /// Decides which of the current and incoming masks of the same kind wins and returns the
        /// loser whose method call should be deleted, or null. Example: current v3 call 10 and
        /// incoming v5 call 11 installs the incoming mask and returns call 10's mask; the same call
        /// pk returns null; incoming v2 keeps v3 and returns the incoming command.
        /// </summary>
        private MaskCommand UpdateMask(NodeStatusRecord record, MaskCommand command)
        {
            var oldMask = command.IsSystem ? record.SystemMask : record.NodeMask;
            if (oldMask == null)
            {
                SetMask(record, command);
                return null;
            }

            // Equal versions count as newer, so a re-sent command replaces the current one.
            if (oldMask.Version > command.Version)
                return command;

            MaskCommand deleteMask = null;
            // Nothing needs deleting when the new mask comes from the same method call or the old
            // one is already deleted.
            if (oldMask.MethodCallPk != command.MethodCallPk && !oldMask.IsDeleted)
                deleteMask = oldMask;

            SetMask(record, command);

            return deleteMask;
        }

        /// <summary>
        /// Clears the matching slot only when the method call pk agrees; otherwise the command
        /// changes nothing.
        /// </summary>
        private void RemoveMask(NodeStatusRecord record, MaskCommand command)
        {
            if (command.IsSystem && record.SystemMask != null && record.SystemMask.MethodCallPk == command.MethodCallPk)
                record.SystemMask = null;
            else if (!command.IsSystem && record.NodeMask != null &&
                     record.NodeMask.MethodCallPk == command.MethodCallPk)
                record.NodeMask = null;
        }

        /// <summary>
        /// For each masked status on the node, lists which disarm statuses mask it: Disarmed's pk
        /// for a node mask, DisarmedByArea's pk for a system mask, or both. An unknown node gives
        /// an empty map. Both until times are DateTime.MaxValue, so masks reported here carry no
        /// end time.
        /// </summary>
        public BlockStatusResponse GetBlockStatusResponse(int nodePk)
        {
            var response = new BlockStatusResponse();
            response.Status = new Dictionary<int, List<int>>();

            lock (_recordsLock)
            {
                if (_records.TryGetValue(nodePk, out NodeStatusRecord nodeRecord))
                {
                    foreach (var statusRecord in nodeRecord.StatusRecords.Values.Where(s => s.Masked))
                    {
                        var statusPks = new List<int>();
                        if (statusRecord.NodeMasked)
                            statusPks.Add(MaskCommandHelper.DisarmedStatusDefinition.Status.Pk);
                        if (statusRecord.SystemMasked)
                            statusPks.Add(MaskCommandHelper.DisarmedByAreaStatusDefinition.Status.Pk);

                        response.Status.Add(statusRecord.Definition.Status.Pk, statusPks);
                    }
                }
            }

            response.UntilTime = DateTime.MaxValue;
            response.HWUntilTime = DateTime.MaxValue;

            return response;
        }

        #endregion

        #region StatusProvider Methods

        /// <summary>
        /// Get a constant status lock for a specified node and status pk.
        /// Can be used with "lock" and other statements.
        /// </summary>
        /// <param name="nodePk"></param>
        /// <param name="statusPk"></param>
        /// <returns></returns>
        private string GetStatusLock(int nodePk, int statusPk)
        {
            // Interning makes every call with the same numbers return the same string instance,
            // e.g. node 12 and status 4 always give one shared "statusLock:12:4" reference, which
            // is what makes the result usable with lock.
            var key = $"statusLock:{nodePk}:{statusPk}";
            return string.Intern(key);
        }

        /// <summary>
        /// Marks the node, and every cached node whose path starts with its tree path, as
        /// undefined: in the database via UndefineNodes and in the cache. Cached values go back to
        /// the decoration default so reads and later replays don't use old data. Pending delayed
        /// writes for those nodes are dropped before they reach the database.
        /// </summary>
        private void UndefineStatusesOnNode(int nodePk)
        {
            if (_undefinedStatusPk == 0)
                throw new ArgumentNullException("UndefinedStatusPk is not initialized");

            lock (_recordsLock)
            {
                // The path lookup re-enters _recordsLock; Monitor locks are reentrant, so this
                // does not block.
                var nodePath = DefineNodeTreePath(nodePk);
                using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                {
                    transaction.Context.UndefineNodes(nodePath, _undefinedStatusPk, 30);
                    transaction.Commit();
                }

                // Mask state is kept, so masks survive an undefine and define cycle.
                foreach (var nodeRecord in _records.Values.Where(n => n.NodePath.StartsWith(nodePath)))
                {
                    nodeRecord.IsDefined = false;

                    foreach (var sr in nodeRecord.StatusRecords.Values)
                    {
                        if (sr.Data != null)
                            sr.Data.Value = sr.Definition.Decoration.GetDefaultValue();
                    }

                    RemoveAnyDelayedStatusWrites(nodeRecord.NodePk);
                }
            }
        }

        /// <summary>
        /// Loads the node, or with recursive its whole subtree by tree-path prefix, from the
        /// database and merges it into the cache. It then replays each cached status plus the two
        /// disarm statuses before calling DefineNodes.
        /// </summary>
        private void DefineStatusesOnNode(int nodePk, bool recursive)
        {
            if (_undefinedStatusPk == 0)
                throw new ArgumentNullException("UndefinedStatusPk is not initialized");

            var nodePath = DefineNodeTreePath(nodePk);

            lock (_recordsLock)
            {
                List<NodeStatusRecord> nodeRecords;

                using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                {
                    if (recursive)
                    {
                        nodeRecords = transaction.Context.Nodes
                            .Where(n => n.TreePath.StartsWith(nodePath) && !n.IsDeleted)
                            .Select(n => new NodeStatusRecord
                            {
                                NodePk = n.Pk,
                                NodePath = n.TreePath
                            })
                            .ToList();
                    }
                    else
                    {
                        nodeRecords = transaction.Context.Nodes
                            .Where(n => n.TreePath.Equals(nodePath) && !n.IsDeleted)
                            .Select(n => new NodeStatusRecord()
                            {
                                NodePk = n.Pk,
                                NodePath = n.TreePath
                            })
                            .ToList();
                    }

                    transaction.Commit();
                }

                foreach (var nodeRecord in nodeRecords)
                {
                    // GetOrAdd keeps an existing record, so masks and values set while the node
                    // was undefined survive and the freshly built record is discarded.
                    var nr = _records.GetOrAdd(nodeRecord.NodePk, nodeRecord);
                    nr.IsDefined = true;

                    // Must run after IsDefined is set, because SetEventStatusMask skips undefined
                    // nodes.
                    foreach (var statusRecord in nr.StatusRecords.Values)
                        SetEventStatusMask(nr, statusRecord);

                    // as we are defining status, disarm statuses haven't been set (SetEventStatusMask won't save
                    // these values), save these here so they can't be altered before we write them later on

                    SetEventStatus(nr.NodePk, MaskCommandHelper.DisarmedByAreaStatusDefinition,
                        nr.HasSystemMask ? 1 : 0, string.Empty, string.Empty, DateTime.Now);

                    if (nr.HasNodeMask)
                        SetEventStatus(nr.NodePk, MaskCommandHelper.DisarmedStatusDefinition,
                            (int) nr.NodeMask.MaskMode, nr.NodeMask.MaskMessage, string.Empty, DateTime.Now);
                    else
                        SetEventStatus(nr.NodePk, MaskCommandHelper.DisarmedStatusDefinition,
                            0, string.Empty, string.Empty, DateTime.Now);
                }

                // more optimized status writes saving until the node has been defined

                var retry = 10;

                // Ten attempts in all: retry is decremented before each try, so the catch rethrows
                // once it reaches 0 and otherwise waits 100 ms before the next attempt.
                while (retry > 0)
                {
                    retry--;
                    try
                    {
                        using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                        {
                            transaction.Context.DefineNodes(nodePath, _undefinedStatusPk, recursive, true);
                            transaction.Commit();
                        }

                        break;
                    }
                    catch
                    {
                        if (retry < 1)
                            throw;
                        Task.Delay(100).Wait();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached tree path when the node is known, otherwise reads it from Nodes; a
        /// missing node or empty path throws ArgumentException. A path read from the database is
        /// not cached here.
        /// </summary>
        private string DefineNodeTreePath(int nodePk)
        {
            lock (_recordsLock)
            {
                if (_records.TryGetValue(nodePk, out var record))
                    return record.NodePath;

                string returnPath = null;
                using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                {
                    returnPath = transaction.Context.Nodes
                        .Where(n => n.Pk == nodePk)
                        .Select(n => n.TreePath)
                        .FirstOrDefault();

                    if (string.IsNullOrEmpty(returnPath))
                        throw new ArgumentException("Couldn't define TreePath for the node " + nodePk);

                    transaction.Commit();
                }

                return returnPath;
            }
        }

        /// <summary>
        /// Reads only from the cache, with no database query: an unknown or undefined node, a
        /// status never written, or a record with no data all yield the decoration default.
        /// </summary>
        private int GetEventStatus(int nodePk, StatusDefinition statusDefinition)
        {
            lock (_recordsLock)
            {
                if (_records.TryGetValue(nodePk, out var record) && record.IsDefined &&
                    record.StatusRecords.TryGetValue(statusDefinition, out var statusRecord) &&
                    statusRecord.Data != null)
                    return statusRecord.Data.Value;
            }

            return statusDefinition.Decoration.GetDefaultValue();
        }

        /// <summary>
        /// Writes a pulse: the inverted default, then back to the default. Example: default 0
        /// writes 1 with the message, then 0 with an empty message. Holding _recordsLock across
        /// both keeps other status or mask work from slipping in between. Returns the definition's
        /// Status event, not a new one.
        /// </summary>
        private Event ToggleEventStatus(int nodePk, StatusDefinition statusDefinition, string message, string cookie,
            DateTime eventTime)
        {
            var defaultValue = statusDefinition.Decoration.GetDefaultValue();
            var invertedValue = defaultValue == 0 ? 1 : 0;

            lock(_recordsLock)
            {
                // explicitly save both writes, don't want masks or similar altering the write
                SetEventStatus(nodePk, statusDefinition, invertedValue, message, cookie, eventTime);
                SetEventStatus(nodePk, statusDefinition, defaultValue, string.Empty, cookie, eventTime);
            }

            return statusDefinition.Status;
        }

        /// <summary>
        /// Central write path: finds or creates the node and status records, caches the new data,
        /// then writes it to the database at once or queues it when the term has a delay for this
        /// direction of change. It does not check IsDefined, so callers decide whether an undefined
        /// node should be written.
        /// </summary>
        private Event SetEventStatus(int nodePk, StatusDefinition statusDefinition, int value, string message,
            string cookie, DateTime eventTime)
        {
            NodeStatusRecord record;
            lock (_recordsLock)
            {
                // A node never seen before is read from Nodes; First throws when no row has that
                // pk, which the Try wrappers turn into false. The new record is added undefined.
                if (!_records.TryGetValue(nodePk, out record))
                {
                    lock (_recordsLock)
                    {
                        // If the node hasn't been defined/nodeStatus isn't in the database, defined it here
                        if (!_records.TryGetValue(nodePk, out record))
                        {
                            // Get the node tree path as quickly as possible
                            using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                            {
                                record = transaction.Context.Nodes
                                    .Where(n => n.Pk == nodePk)
                                    .Select(n => new NodeStatusRecord { NodePk = n.Pk, NodePath = n.TreePath })
                                    .First();

                                transaction.Commit();
                            }

                            _records.TryAdd(nodePk, record);
                        }
                    }
                }
            }

            int? modePriority = null;

            // modePriority stays null unless the decoration's visibility covers the new value. Always
            // covers every value, WhenDefault covers only the default, and WhenNotDefault covers
            // only other values.
            if (statusDefinition.Decoration.Visibility != NodeStatusVisibility.Never)
            {
                var defaultValue = statusDefinition.Decoration.GetDefaultValue();
                var isDefault = defaultValue == value;

                if (statusDefinition.Decoration.Visibility == NodeStatusVisibility.Always ||
                    (isDefault && statusDefinition.Decoration.Visibility == NodeStatusVisibility.WhenDefault) ||
                    (!isDefault && statusDefinition.Decoration.Visibility == NodeStatusVisibility.WhenNotDefault))
                {
                    modePriority = statusDefinition.Decoration.VisibilityPriority;
                }
            }

            // Local time is kept in the cache; it is converted to UTC only when written.
            StatusData newData = new StatusData()
            {
                Message = message,
                Cookie = cookie,
                Time = eventTime,
                Value = value
            };

            // A new status record starts unmasked; ProcessCommand sets the flags later if a mask
            // covers it.
            if (!record.StatusRecords.TryGetValue(statusDefinition, out var statusRecord))
            {
                lock (_recordsLock)
                {
                    if (!record.StatusRecords.TryGetValue(statusDefinition, out statusRecord))
                    {
                        statusRecord = new StatusRecord
                            {Definition = statusDefinition, SystemMasked = false, NodeMasked = false};
                        record.StatusRecords.TryAdd(statusDefinition, statusRecord);
                    }
                }
            }

            // write status to db in a lock, to ensure one write at a time per status
            // otherwise dupplicate statuses can be created by different threads writing directly to the db

            lock (GetStatusLock(nodePk, statusDefinition.Status.Pk))
            {
                // taken from GetEventStatus, to avoid calling more locks
                var oldValue = statusRecord.Data?.Value ?? statusRecord.Definition.Status.DefaultValue;
                var newValue = newData.Value;

                // The delay is chosen before Data is replaced, because the comparison needs the
                // value being overwritten.
                var delay = FindDelayDetails(nodePk, statusRecord.Definition.Status.Pk, oldValue, newValue);
                // The cache is updated even when the write is delayed, so reads see the new value
                // at once and the flush writes the latest Data.
                statusRecord.Data = newData;

                // A zero delay covers unchanged values, pairs with no delay record, and delays set
                // to 0.
                if (delay == 0)
                {
                    using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                    {
                        transaction.Context.SetNodeStatusValue(nodePk,
                            statusRecord.Definition.Status.Pk,
                            statusRecord.Data.Value,
                            statusRecord.Data.Message,
                            statusRecord.Data.Cookie,
                            statusRecord.Data.Time.ToUniversalTime(),
                            modePriority,
                            statusRecord.Masked);

                        transaction.Commit();
                    }
                }
                else
                {
                    // oldValue < newValue marks the write as an increment, so later IncDelay or
                    // DecDelay changes find it.
                    DelayStatusWrite(nodePk, statusRecord.Definition.Status.Pk, delay, oldValue < newValue,
                        statusRecord, modePriority);
                }
            }

            return statusRecord.Definition.Status;
        }

        /// <summary>
        /// Applies Term rows changed since the last seen version to _delayRecords and to pending
        /// writes. Only this driver's nodes, plain terms with no ExpressionFk, and events other
        /// than Undefined count. Example: last seen 40, notification version 42 and matching terms
        /// at 41 and 45 leave _lastTermVersion at 45.
        /// </summary>
        public void DatabaseVersionChanged(DatabaseVersionInfo versionDetails)
        {
            // An empty notification leaves the last seen version unchanged.
            if (!versionDetails.Any())
                return;

            // The notification's own version is taken even when no matching term is found.
            var version = Math.Max(versionDetails.Version, _lastTermVersion);

            using (var context = _contextFactory.NewContext())
            {
                foreach (var term in context.Terms
                    .Where(t => t.Node.DeviceFk == _ourDevicePk && t.ExpressionFk == null && t.EventFk != _undefinedStatusPk && t.Version > _lastTermVersion)
                    .ToList())
                {
                    var key = new Tuple<int, int>(term.NodeFk, term.EventFk);

                    // A deleted term ends delaying: the pair's record and any pending write are
                    // dropped, and that pending write is not sent to the database.
                    if (term.IsDeleted)
                    {
                        if (_delayRecords.TryRemove(key, out var value))
                            this.RemoveAnyDelayedStatusWrites(key.Item1, key.Item2);
                    }
                    else if (term.IncDelay == 0 && term.DecDelay == 0)
                    {
                        // Both delays at 0 also remove the record, and a pending write gets delay
                        // 0 so the next timer tick writes it.
                        if (this._delayRecords.TryRemove(key, out var value))
                            this.UpdateAnyDelayedStatusWrites(key.Item1, key.Item2, 0, null);
                    }
                    else if (_delayRecords.TryGetValue(key, out var value))
                    {
                        // Only the direction that changed is updated, and only pending writes in
                        // that direction get the new delay, measured from their original start.
                        bool incDelayChanged = (value.IncDelay != term.IncDelay);
                        bool decDelayChanged = (value.DecDelay != term.DecDelay);

                        if (incDelayChanged)
                        {
                            value.IncDelay = term.IncDelay;
                            this.UpdateAnyDelayedStatusWrites(key.Item1, key.Item2, value.IncDelay, true);
                        }
                        if (decDelayChanged)
                        {
                            value.DecDelay = term.DecDelay;
                            this.UpdateAnyDelayedStatusWrites(key.Item1, key.Item2, value.DecDelay, false);
                        }
                    }
                    else
                    {
                        // First delay setting for this pair; it applies from the next change of
                        // value.
                        value = new StatusDelayDetail() { IncDelay = term.IncDelay, DecDelay = term.DecDelay };
                        this._delayRecords.TryAdd(key, value);
                    }

                    version = Math.Max(version, term.Version);
                }
            }
            this._lastTermVersion = version;
        }

        /// <summary>
        /// Chooses the delay in seconds for a change: DecDelay when the value falls, IncDelay when
        /// it rises, and 0 when it is unchanged or the pair has no delay record. Example: old 0 and
        /// new 1 with IncDelay 5 gives 5.
        /// </summary>
        private int FindDelayDetails(int nodePk, int eventPk, int oldValue, int newValue)
        {
            if (oldValue == newValue)
                return 0;

            var key = new Tuple<int, int>(nodePk, eventPk);

            if (this._delayRecords.TryGetValue(key, out StatusDelayDetail delay))
            {
                if (oldValue > newValue)
                    return delay.DecDelay;
                else if (oldValue < newValue)
                    return delay.IncDelay;
            }
            return 0;
        }

        /// <summary>
        /// Queues or re-queues the write for one node/status pair. A pending entry is reset rather
        /// than duplicated, restarting its delay and taking the new direction and priority; it
        /// keeps the StatusRecord it already holds.
        /// </summary>
        private void DelayStatusWrite(int nodePk, int eventPk, int delay, bool increment, StatusRecord statusRecord, int? modePriority)
        {
            lock (_delayStatusWritesLock)
            {
                var existingDelayStatusWrite = _delayedStatusWrites
                    .FirstOrDefault(d => d.NodePk == nodePk && d.EventPk == eventPk);

                if (existingDelayStatusWrite != null)
                {
                    existingDelayStatusWrite.ResetDelay(delay, increment, modePriority);
                }
                else
                {
                    _delayedStatusWrites.Add(
                        new DelayedStatusWrite(nodePk, eventPk, delay, increment, statusRecord, modePriority));
                }

                if (this._delayStausWriteTimer == null)
                {
                    // create a timer to write any status' that are past their delay
                    this._delayStausWriteTimer = new Timer();
                    // Elapsed runs on a thread-pool thread; ProcessDelayedStatusWrites takes
                    // _delayStatusWritesLock, so it never overlaps changes to the list.
                    this._delayStausWriteTimer.Elapsed += (o, e) => { ProcessDelayedStatusWrites(); };
                    this._delayStausWriteTimer.AutoReset = true;
                    this._delayStausWriteTimer.Interval = 300; // ms
                    _delayStausWriteTimer.Enabled = true;
                }
            }
        }


        /// <summary>
        /// Timer callback: writes each entry whose DelayedUntil has passed, using the record's
        /// current Data and the stored priority, then removes it. Entries still waiting stay for a
        /// later tick.
        /// </summary>
        private void ProcessDelayedStatusWrites()
        {
            lock (_delayStatusWritesLock)
            {
                if (!_delayedStatusWrites.Any())
                    return;

                var now = DateTime.UtcNow;

                // ToList takes a snapshot of the due entries, so removing from the list inside the
                // loop is allowed.
                foreach (var statusWrite in _delayedStatusWrites.Where(d => d.DelayedUntil < now).ToList())
                {
                    var data = statusWrite.SatusRecord.Data;

                    // An entry whose record has no data is removed without a write.
                    if (data != null)
                    {
                        try
                        {
                            using (var transaction =
                                UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                            {
                                transaction.Context.SetNodeStatusValue(statusWrite.NodePk,
                                    statusWrite.EventPk,
                                    data.Value,
                                    data.Message,
                                    data.Cookie,
                                    data.Time.ToUniversalTime(),
                                    statusWrite.ModePriority,
                                    statusWrite.SatusRecord.Masked);
                                transaction.Commit();
                            }
                        }
                        catch
                        {
                            // the node likely doesn't exist or some other issue.....it hopefully won't recur.
                        }
                    }
                    // Removed even when the write failed, so a failing write is not retried.
                    this._delayedStatusWrites.Remove(statusWrite);
                }
            }
        }


        /// <summary>
        /// Changes the delay of the pair's pending write, measured from when it was queued. A null
        /// whenIncrementing applies to either direction; otherwise only a pending write of that
        /// direction changes.
        /// </summary>
        private void UpdateAnyDelayedStatusWrites(int nodePk, int eventPk, int newDelay, bool? whenIncrementing)
        {
            lock (_delayStatusWritesLock)
            {
                var delayedStatusWrite = this._delayedStatusWrites
                    .FirstOrDefault(d => d.NodePk == nodePk && d.EventPk == eventPk);

                if (delayedStatusWrite == null)
                    return;

                if (!whenIncrementing.HasValue || delayedStatusWrite.IsIncrement == whenIncrementing.Value)
                {
                    delayedStatusWrite.UpdateDelay(newDelay);
                }
            }
        }

        /// <summary>
        /// Drops every pending write for the node, whatever the status; used when the node is
        /// undefined.
        /// </summary>
        private void RemoveAnyDelayedStatusWrites(int nodePk)
        {
            lock (_delayStatusWritesLock)
            {
                if(!_delayedStatusWrites.Any())
                    return;

                foreach (var delayedStatusWrite in this._delayedStatusWrites
                    .Where(d => d.NodePk == nodePk)
                    .ToList())
                {
                    this._delayedStatusWrites.Remove(delayedStatusWrite);
                }
            }
        }

        /// <summary>
        /// Drops the pair's pending write; used when its term is deleted.
        /// </summary>
        private void RemoveAnyDelayedStatusWrites(int nodePk, int eventPk)
        {
            lock (_delayStatusWritesLock)
            {
                var delayedStatusWrite = this._delayedStatusWrites
                    .FirstOrDefault(d => d.NodePk == nodePk && d.EventPk == eventPk);

                if (delayedStatusWrite != null)
                    this._delayedStatusWrites.Remove(delayedStatusWrite);
            }
        }

        /// <summary>
        /// Hides a status by setting Hidden on its plain, non-deleted Term, or by adding such a
        /// term. A visible term is switched to hidden and the status is reset to its default; an
        /// already hidden term needs nothing; a missing term is added as hidden. Both _recordsLock
        /// and the per-status lock are held throughout.
        /// </summary>
        public void HideStatus(int nodePk, StatusDefinition statusDefinition)
        {
            lock (_recordsLock)
            lock (GetStatusLock(nodePk, statusDefinition.Status.Pk))
            {
                // Null means no term was found, which keeps that case apart from a term whose
                // Hidden is already true.
                bool? hidden = null;
                using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                {
                    var term = transaction.Context.Terms
                        .FirstOrDefault(t =>
                            t.NodeFk == nodePk && t.EventFk == statusDefinition.Status.Pk && t.ExpressionFk == null &&
                            !t.IsDeleted);

                    hidden = term?.Hidden;

                    if (hidden == false)
                    {
                        term.Hidden = true;
                        transaction.Context.SaveChanges();
                    }

                    transaction.Commit();
                }

                // The default-value write runs after the term commit; it re-enters both locks,
                // which Monitor allows.
                if (hidden == false)
                {
                    // if we added a "hide term", remove the resulting status
                    SetEventStatus(nodePk, statusDefinition, statusDefinition.Decoration.GetDefaultValue(), string.Empty, string.Empty, DateTime.Now);
                }

                // The new term has Constant set to the decoration default, zero delays, and Log
                // and ShowInGraphics off; no status value is written in this case.
                if (!hidden.HasValue)
                {
                    // if we didn't find a "hide term", add one at the end, to prevent the status being shown
                    var newTerm = new Term()
                    {
                        NodeFk = nodePk,
                        EventFk = statusDefinition.Status.Pk,
                        Comparator = 0,
                        Constant = statusDefinition.Decoration.GetDefaultValue(),
                        IncDelay = 0,
                        DecDelay = 0,
                        Log = false,
                        Hidden = true,
                        ShowInGraphics = false
                    };

                    using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                    {
                        transaction.Context.Terms.Add(newTerm);
                        transaction.Context.SaveChanges();
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Clears Hidden on the pair's hidden plain term if there is one; no term is added and no
        /// status value is re-written. Only the per-status lock is taken, not _recordsLock.
        /// </summary>
        public void UnhideStatus(int nodePk, StatusDefinition statusDefinition)
        {
            lock (GetStatusLock(nodePk, statusDefinition.Status.Pk))
            {
                using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                {
                    var term = transaction.Context.Terms
                        .FirstOrDefault(t =>
                            t.NodeFk == nodePk && t.EventFk == statusDefinition.Status.Pk && t.ExpressionFk == null &&
                            !t.IsDeleted && t.Hidden);

                    if (term != null)
                    {
                        term.Hidden = false;
                        transaction.Context.SaveChanges();
                    }

                    transaction.Commit();
                }
            }
        }

        #endregion
    }
}
