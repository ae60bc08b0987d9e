/*
 * Fixes the event id type of the generic status parameters to ReservedEvent, so callers can name
 * either a loaded Event or a reserved event id. Each constructor only forwards its arguments to
 * the matching generic constructor and stores nothing itself. The Event forms leave EEventId at
 * its default value. The ReservedEvent forms leave PEvent null and set EEventId after the base
 * chain has run.
 */
using System;
using WELNETEC.DataAccessLayer;
using WELNETEC.Devices.Reserved;

namespace WELNETEC.Devices
{
    public class EventStatusParams:EventStatusParams<ReservedEvent>
    {
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bForce, bool bResend, bool bBlocked, string strCookie, Subscriber actionSubscriber = null)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, bForce, bResend, bBlocked, strCookie, actionSubscriber)
        { }
        
        /// <summary>
        /// Blocked ends up false.
        /// </summary>
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bForce, bool bResend, string strCookie, Subscriber actionSubscriber = null)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, bForce, bResend, strCookie, actionSubscriber)
        { }
        /// <summary>
        /// The subscriber is passed as an explicit null, so Force and Resend end up false and no
        /// subscriber is attached.
        /// </summary>
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie, null)
        { }
        public EventStatusParams(Event pEvent, Node pNode, bool bStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie)
            : base(pEvent, pNode, bStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie)
        { }
        
        /// <summary>
        /// Force, Resend and Blocked all end up false, and the cookie is kept as given.
        /// </summary>
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, string strCookie, Subscriber actionSubscriber = null)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, strCookie, actionSubscriber)
        { }
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime)
        { }
        /// <summary>
        /// No time is taken here, so the base chain stamps DateTime.UtcNow when it runs and sets
        /// the cookie to string.Empty.
        /// </summary>
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, Subscriber actionSubscriber = null)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, actionSubscriber)
        { }
        public EventStatusParams(Event pEvent, Node pNode, bool bStatus, bool bTestMode, string strMessage, DateTime dtEventTime)
            : base(pEvent, pNode, bStatus, bTestMode, strMessage, dtEventTime)
        { }
        public EventStatusParams(Event pEvent, Node pNode, bool bStatus, bool bTestMode, string strMessage)
            : base(pEvent, pNode, bStatus, bTestMode, strMessage)
        { }
        /// <summary>
        /// Through the generic chain, PEvent is null, Force and Resend are false and the subscriber
        /// is null, while EEventId holds eEventID.
        /// </summary>
        public EventStatusParams(ReservedEvent eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie) : base(eEventID, pNode, iStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie) { }
        public EventStatusParams(ReservedEvent eEventID, Node pNode, bool bStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie) : base(eEventID, pNode, bStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie) { }
        public EventStatusParams(ReservedEvent eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime) : base(eEventID, pNode, iStatus, bTestMode, strMessage, dtEventTime) { }
        /// <summary>
        /// The time is DateTime.UtcNow at construction. Blocked is false and the cookie is
        /// string.Empty.
        /// </summary>
        public EventStatusParams(ReservedEvent eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage) : base(eEventID, pNode, iStatus, bTestMode, strMessage) { }
        /// <summary>
        /// This expands the boolean status itself, where the generic class offers a direct bool
        /// overload, but the result is the same: true gives 1, false gives 0, Blocked is false and
        /// the cookie is string.Empty.
        /// </summary>
        public EventStatusParams(ReservedEvent eEventID, Node pNode, bool bStatus, bool bTestMode, string strMessage, DateTime dtEventTime) : base(eEventID, pNode, bStatus ? 1 : 0, bTestMode, strMessage, dtEventTime, false, string.Empty) { }
        /// <summary>
        /// Chains through the generic bool overloads to status 1 or 0, a UtcNow time and a
        /// string.Empty cookie.
        /// </summary>
        public EventStatusParams(ReservedEvent eEventID, Node pNode, bool bStatus, bool bTestMode, string strMessage) : base(eEventID, pNode, bStatus, bTestMode, strMessage) { }
    }
}
