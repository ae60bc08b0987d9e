/*
 * Remembers which operator issued the latest method call against a node, so a later control event
 * on that node can be credited to them. The constructor maps each method queue ID to the control
 * events of the device type's non-deleted node-type methods. StoreMethodOperator uses that map to
 * set or clear an operator for each node/event pair. GetEventOperator reads an entry once and then
 * removes it. Entries older than MaxMinutes count as timed out, and StoreMethodOperator purges
 * them once more than twice that time has passed since the last sweep.
 */
using WELNETEC.DataAccessLayer;
using Solrovia.Unison.Common;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace WELNETEC.BaseDevice
{
    public class MethodEventOperator
    {
        /// <summary>
        /// An entry times out after more than this many whole minutes, and timed-out entries are
        /// swept at most every twice this many minutes.
        /// </summary>
        private const Int32 MaxMinutes = 10;

        /// <summary>
        /// Built only in the constructor, so the map reflects the methods that existed when this
        /// instance was created.
        /// </summary>
        private Dictionary<Int32, List<Int32>> QueueIDToEventPKCache { get; set; }

        private Stopwatch TimeSinceLastTimedOutCheck { get; } = Stopwatch.StartNew();
        private Dictionary<String, CurrentOperator> NodeAndEventToCurrentOperator { get; } = new Dictionary<String, CurrentOperator>();

        public MethodEventOperator(WELNETEC4Main db, Device device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            if (db == null)
            {
                throw new ArgumentNullException(nameof(db));
            }

            CacheStaticData(db, device);
        }

        private void CacheStaticData(WELNETEC4Main db, Device device)
        {
            //Cache Queue again Event PK
            IQueryable<NodeTypeMethod> methods = db.NodeTypeMethods
                                                    .Where(ntm => ntm.NodeType.DeviceType_fk == device.DeviceType_fk && !ntm.IsDeleted);
            // Each method is joined to its control event, methods without a queue ID are dropped,
            // and duplicate pairs are removed; for example, two methods with QueueID 5 that share
            // event 12 give 5 → [12].
            QueueIDToEventPKCache = methods.Join(db.Events,
                        ntm => ntm.ControlEvent_fk,
                        ev => ev.Pk,
                        (ntm, ev) => new { ntm, ev })
                .Where(h => h.ntm.Method.QueueID != null)
                .Select(h => new { QueueID = h.ntm.Method.QueueID.Value, EventPK = h.ev.Pk })
                .Distinct()
                .ToDictionaryList(d => d.QueueID, d => d.EventPK);
        }

        public void StoreMethodOperator(MethodCall call)
        {
            // The sweep runs before the null checks, so even an ignored call can trigger it.
            CheckTimedOutOperators();

            if (call == null || !call.QueueID.HasValue)
            {
                return;
            }

            // Calls whose queue has no control event are not tracked.
            if (!QueueIDToEventPKCache.TryGetValue(call.QueueID.Value, out List<Int32> eventPKs))
            {
                return;
            }

            foreach (Int32 eventPK in eventPKs)
            {
                String cacheKey = GetNodeAndEventCacheKey(call.Node_fk, eventPK);
                // A call without an operator clears the entry, so an earlier operator is not
                // credited with the change this call caused.
                if (call.Operator_fk.HasValue)
                {
                    // Replacing the entry also restarts its timeout, because CallTime is set when
                    // the CurrentOperator is created.
                    NodeAndEventToCurrentOperator[cacheKey] = new CurrentOperator(call.Operator);
                }
                else
                {
                    NodeAndEventToCurrentOperator.Remove(cacheKey);
                }
            }
        }

        public Operator GetEventOperator(Event ev, Node node)
        {
            if (ev == null || node == null)
            {
                return null;
            }

            //Get cached operator responsible for Node/Event combo
            String key = GetNodeAndEventCacheKey(node.Pk, ev.Pk);
            if (!NodeAndEventToCurrentOperator.TryGetValue(key, out CurrentOperator op))
            {
                return null;
            }

            //Remove from cache because the event is no longer in the state it was at when the operator was responsible for the node (i.e. closed a door, disarmd an area, etc)
            NodeAndEventToCurrentOperator.Remove(key);

            //Check the time out counter to avoid incorrect operations
            if (op.TimedOut)
            {
                // The entry was already removed above, so a timed-out operator is discarded and a
                // later lookup for the same pair also returns null.
                return null;
            }

            return op.Operator;
        }

        /// <summary>
        /// Node 42 and event 7 give "42/7"; the separator keeps pairs such as 1/23 and 12/3 apart.
        /// </summary>
        private String GetNodeAndEventCacheKey(Int32 nodePK, Int32 eventPK)
        {
            return $"{nodePK}/{eventPK}";
        }

        private void CheckTimedOutOperators()
        {
            if (TimeSinceLastTimedOutCheck.Elapsed.TotalMinutes > (MaxMinutes * 2))
            {
                ClearTimedOutOperators();
                TimeSinceLastTimedOutCheck.Restart();
            }
        }

        private void ClearTimedOutOperators()
        {
            // The ToList snapshot allows entries to be removed while looping.
            foreach (KeyValuePair<String, CurrentOperator> kvp in NodeAndEventToCurrentOperator.ToList())
            {
                if (kvp.Value.TimedOut)
                {
                    NodeAndEventToCurrentOperator.Remove(kvp.Key);
                }
            }
        }

        private class CurrentOperator
        {
            public Operator Operator { get; private set; }
            private DateTime CallTime { get; } = DateTime.UtcNow;

            /// <summary>
            /// The cast truncates, so 10 min 59 s counts as 10 and is not yet timed out; the entry
            /// times out at 11 whole minutes.
            /// </summary>
            private Int32 MinutesSinceCall => (Int32)(DateTime.UtcNow - CallTime).TotalMinutes;
            public Boolean TimedOut => MinutesSinceCall > MaxMinutes;

            public CurrentOperator(Operator op)
            {
                Operator = op;
            }
        }
    }
}
