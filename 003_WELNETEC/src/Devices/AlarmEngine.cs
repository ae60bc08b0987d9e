using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using WELNETEC;
using WELNETEC.DataAccessLayer;
using WELNETEC.DebugTools;
using WELNETEC.Devices;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using System.Transactions;
using System.Threading;

namespace WELNETEC.Devices
{
    /// <summary>
    /// Keeps the in-memory state of every node/event pair, applies the configured activation and
    /// restore delays, and writes accepted states to the database. Nothing here locks the
    /// dictionaries, so all calls are expected on one thread.
    /// </summary>
    public class AlarmEngine
    {
        /// <summary>
        /// Holds the current event status for each node
        /// Dictionary<NodeKey,Dictionary<EventKey,Status<int,string,DateTime>>>
        /// </summary>
        private Dictionary<int, Dictionary<Event, EventStatus>> m_pEventStatus;        
        
        /// <summary>
        /// Cached increment/decrement delays per node and event
        /// </summary>
        private Dictionary<Node, Dictionary<Event, EventDelayCacheItem>> m_pEventDelayCache;

        /// <summary>
        /// Used for the term state fallback lookup, the delay cache load and the stored procedure
        /// write.
        /// </summary>
        private WELNETEC4Main MainDB { get; set; }

        /// <summary>
        /// Raised before each database write. A handler can set cancel to skip the write, but
        /// subscribers are notified either way.
        /// </summary>
        public event EventStatusSentHandler OnEventStatusSent;

          
        public AlarmEngine(WELNETEC4Main pMainDB)
        {
            MainDB = pMainDB;

            // The delay cache is not created here. It stays null until the first GetCachedDelay
            // loads it for a device.
            m_pEventStatus = new Dictionary<int, Dictionary<Event, EventStatus>>();

            ActiveEventDelays = new List<EventDelay>();
        }

        /// <summary>
        /// Updates the in-memory node event status
        /// for the inidcated event/status/timestamp on
        /// the indicated node.  Call before SetEventStatus
        /// to update all node statuses in memory before
        /// sending signals out to both the db and subscribers
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pEvent"></param>
        /// <param name="iStatus"></param>
        /// <param name="bTestMode"></param>
        /// <param name="strMessage"></param>
        /// <param name="dtEventTime"></param>
        public bool UpdateEventStatusCache(Node pNode, Event pEvent, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie, string sourceIP = null, string personName = null, int? operatorPK = null, int? userPK = null)
        {
            //check if there is a node entry, if not add
            if (!m_pEventStatus.ContainsKey(pNode.Pk))
            {
                // Starts with capacity 1 because most nodes report only a few events.
                m_pEventStatus.Add(pNode.Pk, new Dictionary<Event, EventStatus>(1));
            }

            //event exists?
            if (m_pEventStatus[pNode.Pk].TryGetValue(pEvent, out EventStatus statusItem))
            {
                //if state has not changed, return false
                if (statusItem.Status == iStatus && statusItem.Blocked == bBlocked && statusItem.Message == strMessage && statusItem.TestMode == bTestMode)
                {
                    // Returns false only when status, blocked flag, message and test mode all
                    // match. A change in event time alone does not count as a change and is not
                    // stored.
                    return false;
                }

                //update state
                statusItem.SetNewStatus(iStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie, sourceIP, personName, operatorPK, userPK);
            }
            else
            {
                //add new event
                m_pEventStatus[pNode.Pk].Add(pEvent, new EventStatus(iStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie, sourceIP, personName, operatorPK, userPK));
            }

            // The caller takes true to mean the entry changed or was new, so it must be passed on.
            return true;
        }

        public bool SetEventStatus(Node pNode, Event pEvent, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime)
        {
            // A plain call does not resend, so it reaches HandleEventStatus only when the
            // cached state changed.
            return SetEventStatus(pNode, pEvent, iStatus, bTestMode, strMessage, dtEventTime, false);
        }

        public bool SetEventStatus(Node pNode, Event pEvent, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bResend)
        {
            return SetEventStatus(pNode, pEvent, iStatus, bTestMode, strMessage, dtEventTime, bResend, false, string.Empty, null, null, null, null, null);
        }


        public bool SetEventStatus(Node pNode, Event pEvent, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bResend, bool bBlocked, string strCookie, Subscriber actionSubscriber = null, string sourceIp = null, string personName = null, int? operatorPK = null, int? userPK = null)
        {
            // Get event status BEFORE updating it in UpdateEventStatusCache which will be the same as the current event status
            EventStatus eventStatus = GetEventStatus(pNode, pEvent, false);
            // Must be read before UpdateEventStatusCache runs, because that call changes the same
            // EventStatus object in place. Reading it afterwards would always show the new status.
            bool sameStatus = eventStatus != null && eventStatus.Status == iStatus;

            bool updated = UpdateEventStatusCache(pNode, pEvent, iStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie, sourceIp, personName, operatorPK, userPK);

            // bResend forces a write or delay check even when the cache did not change.
            if (updated || bResend)
            {
                return HandleEventStatus(pNode, pEvent, iStatus, bTestMode, strMessage, dtEventTime, bResend, bBlocked, sameStatus, strCookie, actionSubscriber, sourceIp, personName, operatorPK, userPK);
            }

            return false;
        }

        public EventStatus GetEventStatus(Node node, Event ev, bool fetchFromDBIfNotCached = false)
        {
            if (m_pEventStatus.TryGetValue(node.Pk, out Dictionary<Event, EventStatus> nodeStatus) && nodeStatus.TryGetValue(ev, out EventStatus eventStatus))
            {
                return eventStatus;
            }
            else if (fetchFromDBIfNotCached)
            {
                // Fallback used only when the caller asks for it. The result is not added to the
                // cache, so later calls query the database again.
                Term_State termState = MainDB.Term_States.NotDeleted().FirstOrDefault(state => state.Node_fk == node.Pk && state.Event_fk == ev.Pk);
                if (termState != null)
                {
                    // An active term maps to 1. An inactive or null Active maps to the event's
                    // DefaultValue, so any other non-default status in the database reads back as
                    // 1.
                    int status = termState.Active == null || !termState.Active.Value ? ev.DefaultValue : 1;
                    EventStatus eventStatusFromDatabase = new EventStatus(status, termState.TestMode, termState.EventText,
                        termState.SourceDate, termState.Blocked, termState.Cookie, null, termState.SourcePersonName, termState.SourceOperator_fk, termState.SourceUser_fk);
                    return eventStatusFromDatabase;
                }
            }

            return null;
        }


        /// <summary>
        /// Returns the dictionary of events and statuses for the indicated node
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns></returns>
        public Dictionary<Event, EventStatus> GetNodeStatus(Node pNode)
        {
            if (m_pEventStatus.TryGetValue(pNode.Pk, out Dictionary<Event, EventStatus> nodeEventStatuses))
            {
                return nodeEventStatuses;
            }

            // Callers must handle null when the node has never reported a status.
            return null;
        }

        /// <summary>
        /// returns true if the indicated node has ANY status in the cache
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns></returns>
        public bool HasAnyStatus(Node pNode)
        {
            return (m_pEventStatus.ContainsKey(pNode.Pk));
        }

        public void ClearEventStatusCache()
        {
            m_pEventStatus.Clear();
        }

        public void ClearEventStatusCache(Node pNode)
        {
            // Drops every event status for this node. Pending delay timers for the node are left
            // in ActiveEventDelays, and CheckDelayTimers skips them while no status is cached.
            m_pEventStatus.Remove(pNode.Pk);
        }

        /// <summary>
        /// Handles the event status as defined by the db and notifies
        /// subscribers if any.
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pEvent"></param>
        /// <param name="iStatus"></param>
        /// <param name="bTestMode"></param>
        /// <param name="strMessage"></param>
        /// <param name="dtEventTime"></param>
        /// <param name="bResend"></param>
        private bool HandleEventStatus(Node pNode, Event pEvent, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bResend, bool bBlocked, bool bSameStatus, string strCookie, Subscriber actionSubscriber, string sourceIp, string personName, int? operatorPK, int? userPK)
        {
            // The entry is always present because SetEventStatus just filled it through
            // UpdateEventStatusCache.
            EventStatus srcStatus = m_pEventStatus[pNode.Pk][pEvent];
            // The delay depends on LastChangeDir, so it has to be read after the cache update set
            // the new direction.
            int iDelay = GetDelay(pNode, pEvent, srcStatus);

            if (iDelay == 0)
            {
                return WriteEventStatus(pNode, pEvent, iStatus, bTestMode, strMessage, dtEventTime, bBlocked, bSameStatus, strCookie, actionSubscriber, sourceIp, personName, operatorPK, userPK);
            }
            else
            {
                // A resend never starts or restarts a timer, so a repeated report does not push
                // back a delay that is already running.
                if (bResend == false)
                {
                    StartTimer(pNode, pEvent, srcStatus, bSameStatus);
                }
            }

            // no write happened
            return false;
        }

        /// <summary>
        /// Returns true only when the stored procedure ran and returned a value greater than -1. A
        /// cancelled write, or a deadlock on every attempt, returns false.
        /// </summary>
        private bool WriteEventStatus(Node pNode, Event pEvent, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, bool bSameState, string strCookie, Subscriber actionSubscriber, string sourceIp, string personName, int? operatorPK, int? userPK)
        {
            bool cancel = false;

            // InvokeEventStatusSent before UpdateEventStatusInDatabase
            OnEventStatusSent?.Invoke(pNode, pEvent, iStatus, bTestMode, strMessage, dtEventTime, bBlocked, out cancel, bSameState);     
            
            
            // To add explicit flag on term_state indicating if a term needs to be resent after check mode has completed
            // If enabled, this flag should be set if BEFORE the check trigger, the term was in a different state these a check
            // otherwise set to false.
            int? resendTermStateMode = null;

            // Leaving the default state on a TERM event, or returning to it on a REARM event,
            // stores the event's mode priority. Any other change to an event with either flag
            // stores 0, and events without these flags store null.
            if ((pEvent.EventFlags.HasFlag(EventFlags.TERM_UPON_CHECKMODE) && iStatus != pEvent.DefaultValue) ||
               (pEvent.EventFlags.HasFlag(EventFlags.REARM_UPON_CHECKMODE) && iStatus == pEvent.DefaultValue))
            {
                resendTermStateMode = pEvent.ModePriority;
            }
            else
            {
                // do not resend state when exiting checkmode
                if (pEvent.EventFlags.HasFlag(EventFlags.REARM_UPON_CHECKMODE) || pEvent.EventFlags.HasFlag(EventFlags.TERM_UPON_CHECKMODE))
                {
                    resendTermStateMode = 0;
                }
            }

            if (!cancel)     // do not update database
            {
                const int DEADLOCK_ERROR = 1205;
                const int WAIT_LOWER_LIMIT_MS = 1000;
                const int WAIT_UPPER_LIMIT_MS = 3000;

                //Add a retry mechanism for when we trigger a deadlock in the database SpSetNodeEventValue stored procedure
                for (int i = 0; i < 10; i++)
                {
                    try
                    {
                        using (NeoTransactionScope dbTransaction = MainDB.CreateTransactionScope())
                        {
                            // The write and the transaction completion happen in the same scope.
                            // If an exception occurs, dispose rolls the transaction back before
                            // the next attempt.
                            bool result = MainDB.SpSetNodeEventValue(pNode.Pk, pEvent.Pk, iStatus, strMessage, dtEventTime, bBlocked, bTestMode, resendTermStateMode,
                                pEvent.DefaultValue, strCookie, actionSubscriber?.Pk, sourceIp, operatorPK, userPK, personName, false) > -1;

                            dbTransaction.Complete();

                            return result;
                        }
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        if (e.Number == DEADLOCK_ERROR)
                        {
                            // A new Random made for each retry is seeded from the clock, so
                            // retries started at the same moment may pick the same wait.
                            Random random = new Random();
                            //add jitter to avoid event bursts trying to write to the db at the same time
                            int waitMilliseconds = random.Next(WAIT_LOWER_LIMIT_MS, WAIT_UPPER_LIMIT_MS);

                            WELNETEC.DebugTools.DebugTools.DebugLog(DebugLevel.Debug, string.Format("Deadlock occured in SpSetNodeEventValue while trying to set event={0} with value={1} on node={2}... Attempt:{3}, Retrying in {4}ms...",
                                pEvent.Name ?? string.Empty,
                                iStatus,
                                pNode.Name ?? string.Empty,
                                i + 1,
                                waitMilliseconds));

                            Thread.Sleep(waitMilliseconds);
                        }
                        else throw;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Updates the delays for a given node/event event pair
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pEvent"></param>
        /// <param name="iIncDelay"></param>
        /// <param name="iDecDelay"></param>
        public void UpdateDelay(Node pNode, Event pEvent, int iIncDelay, int iDecDelay)
        {
            // Removing first means that zero delays leave no cache entry behind.
            RemoveCachedDelay(pNode, pEvent);
            UpdateCachedDelay(pNode, pEvent, iIncDelay, iDecDelay);

            // only the in-memory status is checked here
            EventStatus pStatus = GetEventStatus(pNode, pEvent, false);
            if (pStatus == null)
            {
                return;
            }

            // restart the timer if it exists
            int iUpdatedDelay = GetDelay(pNode, pEvent, pStatus);
            // Only a running timer is moved to the new delay. If no timer is running, none is
            // started.
            EventDelay pEventDelay = ActiveEventDelays.FirstOrDefault(d => d.Node == pNode && d.Event == pEvent);
            if (pEventDelay != null)
            {
                // An updated delay of 0 is still passed on, and the timer then expires on the next
                // CheckDelayTimers call.
                pEventDelay.UpdateDelayUntil(iUpdatedDelay);
            }
        }

        /// <summary>
        /// Removes the internal delay keeping track of
        /// any delay on the handling of a given status
        /// leaving a partially ellapsed state out
        /// and not yet accepted
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pEvent"></param>
        public void RemoveDelay(Node pNode, Event pEvent)
        {
            RemoveCachedDelay(pNode, pEvent);
        }

        private void ReloadEventDelayCache(Device pDevice)
        {
            // Loads only terms on this device that have no expression, are not deleted, and have a
            // non-zero delay. Nodes of other devices therefore get no delay.
            IQueryable<Term> ppTerms = MainDB.Terms.Where(t => t.Node.Device == pDevice && t.Expression_fk == null && !t.IsDeleted && (t.IncDelay != 0 || t.DecDelay != 0));

            // Replaces the whole cache. Entries for other devices that were cached earlier are
            // dropped.
            m_pEventDelayCache = new Dictionary<Node, Dictionary<Event, EventDelayCacheItem>>();
            foreach (Term pTerm in ppTerms)
            {
                UpdateCachedDelay(pTerm.Node, pTerm.Event, pTerm.IncDelay, pTerm.DecDelay);
            }
        }


        private void RemoveCachedDelay(Node pNode, Event pEvent)
        {
            if (m_pEventDelayCache == null)
            {
                return;
            }

            Dictionary<Event, EventDelayCacheItem> ppNodeDelays = null;
            m_pEventDelayCache.TryGetValue(pNode, out ppNodeDelays);

            if (ppNodeDelays == null)
            {
                return;
            }

            EventDelayCacheItem pEventDelays = null;
            ppNodeDelays.TryGetValue(pEvent, out pEventDelays);

            if (pEventDelays == null)
            {
                return;
            }

            ppNodeDelays.Remove(pEvent);
            if (ppNodeDelays.Count == 0)
            {
                m_pEventDelayCache.Remove(pNode);
            }
        }

        private void UpdateCachedDelay(Node pNode, Event pEvent, int iIncDelay, int iDecDelay)
        {
            // While the cache is not loaded, updates are ignored. The next load reads the values
            // from the database instead.
            if (m_pEventDelayCache == null)
            {
                return;
            }

            // Both delays at zero is the same as having no delay, so the entry is removed rather
            // than stored.
            if (iIncDelay == 0 && iDecDelay == 0)
            {
                RemoveCachedDelay(pNode, pEvent);
                return;
            }

            Dictionary<Event, EventDelayCacheItem> ppNodeDelays = null;
            m_pEventDelayCache.TryGetValue(pNode, out ppNodeDelays);

            if (ppNodeDelays == null)
            {
                ppNodeDelays = new Dictionary<Event, EventDelayCacheItem>();
                m_pEventDelayCache[pNode] = ppNodeDelays;
            }

            EventDelayCacheItem pEventDelays = null;
            ppNodeDelays.TryGetValue(pEvent, out pEventDelays);

            if (pEventDelays == null)
            {
                pEventDelays = new EventDelayCacheItem();
                ppNodeDelays[pEvent] = pEventDelays;
            }

            pEventDelays.IncDelay = iIncDelay;
            pEventDelays.DecDelay = iDecDelay;
        }

        private EventDelayCacheItem GetCachedDelay(Node pNode, Event pEvent)
        {
            if (m_pEventDelayCache == null)
            {
                // Lazy load on first use. After that, nodes of other devices are looked up against
                // this device's cache only.
                ReloadEventDelayCache(pNode.Device);
            }

            Dictionary<Event, EventDelayCacheItem> ppNodeDelays = null;
            m_pEventDelayCache.TryGetValue(pNode, out ppNodeDelays);

            if (ppNodeDelays == null)
            {
                return null;
            }

            EventDelayCacheItem pEventDelays = null;
            ppNodeDelays.TryGetValue(pEvent, out pEventDelays);

            if (pEventDelays == null)
            {
                return null;
            }

            return pEventDelays;
        }

        /// <summary>
        /// Gets the delay for the indicated nmode/event/state
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pEvent"></param>
        /// <param name="pStatus"></param>
        /// <returns></returns>
        private int GetDelay(Node pNode, Event pEvent, EventStatus pStatus)
        {
            EventDelayCacheItem pEventDelayCacheItem = GetCachedDelay(pNode, pEvent);

            if (pEventDelayCacheItem == null)
            {
                return 0;
            }
            
            // Only a change from normal to alarm uses IncDelay. Every other direction, including
            // none, uses DecDelay.
            if (pStatus.LastChangeDir != EventValueChangeDir.Increase)
            {
                return pEventDelayCacheItem.DecDelay;
            }
            else
            {
                return pEventDelayCacheItem.IncDelay;
            }
        }

        /// <summary>
        /// Starts a timer for the requested delay
        /// and returns true
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pEvent"></param>
        /// <param name="pStatus"></param>
        private bool StartTimer(Node pNode, Event pEvent, EventStatus pStatus, bool bSameStatus)
        {
            int iDelay = GetDelay(pNode, pEvent, pStatus);
            if (iDelay == 0)
            {
                return false;
            }

            EventDelay pEventDelay = ActiveEventDelays.FirstOrDefault(d => d.Node == pNode && d.Event == pEvent);
            if (pEventDelay == null)
            {
                // At most one timer per node/event pair. A new change resets the pair's deadline
                // instead of queueing a second timer.
                ActiveEventDelays.Add(new EventDelay(pNode, pEvent, iDelay, bSameStatus));
            }
            else
            {
                pEventDelay.SetNewDelayUntil(iDelay, bSameStatus);
            }

            return true;
        }
        
        /// <summary>
        /// Must be polled regularly. A delay only takes effect at the first poll after its deadline
        /// passes.
        /// </summary>
        public void CheckDelayTimers()
        {
            if (ActiveEventDelays.Count == 0)
            {
                return;
            }

            // Copied into a list so that items can be removed from ActiveEventDelays inside the
            // loop.
            List<EventDelay> expiredDelays = ActiveEventDelays.Where(d => d.DelayUntil < DateTime.UtcNow).ToList();
            foreach (EventDelay pEventDelay in expiredDelays)
            {
                EventStatus pStatus = GetEventStatus(pEventDelay.Node, pEventDelay.Event, false);
                if (pStatus == null)
                {
                    // With no cached status the timer is kept and checked again on every poll
                    // until a status appears.
                    continue;
                }

                // Removed before the write, so a failed or cancelled write is not retried by the
                // timer.
                ActiveEventDelays.Remove(pEventDelay);
                if (!pEventDelay.Node.IsDeleted)
                {
                    // Writes the latest cached state, not the state that started the timer. A
                    // change made during the delay is therefore what gets written.
                    WriteEventStatus(pEventDelay.Node, pEventDelay.Event, pStatus.Status, pStatus.TestMode, pStatus.Message,
                        pStatus.EventTime, pStatus.Blocked, pEventDelay.SameStatus, pStatus.Cookie, null,
                        pStatus.SourceIP, pStatus.PersonName, pStatus.OperatorPK, pStatus.UserPK);
                }
            }
        }

        private List<EventDelay> ActiveEventDelays { get; set; }
    }
}
