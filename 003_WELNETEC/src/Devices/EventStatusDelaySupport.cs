/*
 * Tracks delays per event. EventDelay records when a delay was set for a node's event and the UTC
 * time it runs until, and can stretch or shrink that deadline in place. EventDelayCacheItem stores
 * only an increase delay and a decrease delay.
 */
using System;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    internal class EventDelayCacheItem
    {
        public EventDelayCacheItem()
        {
        }

        public int IncDelay { get; internal set; }
        public int DecDelay { get; internal set; }
    }

    internal class EventDelay
    {
        public EventDelay(Node pNode, Event pEvent, int iDelaySeconds, bool bSameStatus)
        {
            Node = pNode;
            Event = pEvent;
            SetNewDelayUntil(iDelaySeconds, bSameStatus);
        }

        public void SetNewDelayUntil(int iDelaySeconds, bool bSameStatus)
        {
            SetTime = DateTime.UtcNow;
            SetDelay = iDelaySeconds;
            SameStatus = bSameStatus;
            DelayUntil = SetTime.AddSeconds(iDelaySeconds);
        }

        public void UpdateDelayUntil(int iNewDelaySeconds)
        {
            // This shifts the existing deadline by the change in delay rather than restarting from
            // now. For example, a delay set at 10 s and updated to 25 s moves DelayUntil 15 s
            // later, still counted from SetTime.
            int iDiff = iNewDelaySeconds - SetDelay;
            SetDelay = iNewDelaySeconds;
            DelayUntil = DelayUntil.AddSeconds(iDiff);
        }

        // Instance Properties
        public Node Node { get; private set; }
        public Event Event { get; private set; }
        public DateTime SetTime { get; set; }
        public DateTime DelayUntil { get; set; }
        public bool SameStatus { get; set; }
        public int SetDelay { get; set; }
    }
}
