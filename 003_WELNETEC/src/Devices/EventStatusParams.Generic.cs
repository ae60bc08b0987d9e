using System;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    /// <summary>
    /// TT is constrained like an enum (struct, IComparable, IFormattable, IConvertible). It
    /// identifies an event by value when no Event object is at hand.
    /// </summary>
    public class EventStatusParams<TT> : EventStatusParamsBase where TT:struct, IComparable, IFormattable, IConvertible
    {
        /// <summary>
        /// This is a public auto-property despite the underscore name. It stays default(TT) for the
        /// constructors that take an Event.
        /// </summary>
        public TT _eEventId { get; private set; }

        /// <summary>
        /// The Event-based constructors only forward to the base. EEventId remains default(TT).
        /// </summary>
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bForce, bool bResend, bool bBlocked, string strCookie, Subscriber actionSubscriber = null)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, bForce, bResend, bBlocked, strCookie, actionSubscriber)
        { }

        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bForce, bool bResend, string strCookie, Subscriber actionSubscriber = null)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, bForce, bResend, strCookie, actionSubscriber)
        { }
        /// <summary>
        /// The subscriber is optional here, but the base overload it calls requires one.
        /// </summary>
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie, Subscriber actionSubscriber = null)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie, actionSubscriber)
        { }
        public EventStatusParams(Event pEvent, Node pNode, bool bStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie)
            : base(pEvent, pNode, bStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie)
        { }
        
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, string strCookie, Subscriber actionSubscriber = null)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, strCookie, actionSubscriber)
        { }
        public EventStatusParams(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime)
            : base(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime)
        { }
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
        /// Passing null for the event selects the Event overload taking bBlocked, strCookie and a
        /// subscriber. The id is assigned only after that chain returns, so every TT overload must
        /// route through here or through the one taking bForce and bResend to keep it.
        /// </summary>
        public EventStatusParams(TT eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie, Subscriber actionSubscriber) : this(null, pNode, iStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie, actionSubscriber) { _eEventId = eEventID; }
        /// <summary>
        /// The subscriber is given as explicit null so the call resolves to the TT overload taking
        /// bBlocked, strCookie and a subscriber, and not to an Event overload.
        /// </summary>
        public EventStatusParams(TT eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie) : this(eEventID, pNode, iStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie, null) { }
        /// <summary>
        /// True maps to 1 and false to 0 before joining the int chain.
        /// </summary>
        public EventStatusParams(TT eEventID, Node pNode, bool bStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie) : this(eEventID, pNode, bStatus ? 1 : 0, bTestMode, strMessage, dtEventTime, bBlocked, strCookie) { }
        /// <summary>
        /// Blocked defaults to false and the cookie to string.Empty.
        /// </summary>
        public EventStatusParams(TT eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime) : this(eEventID, pNode, iStatus, bTestMode, strMessage, dtEventTime, false, string.Empty) { }
        /// <summary>
        /// The event time is the construction time in UTC.
        /// </summary>
        public EventStatusParams(TT eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage) : this(eEventID, pNode, iStatus, bTestMode, strMessage, DateTime.UtcNow) { }
        public EventStatusParams(TT eEventID, Node pNode, bool bStatus, bool bTestMode, string strMessage, DateTime dtEventTime) : this(eEventID, pNode, bStatus ? 1 : 0, bTestMode, strMessage, dtEventTime) {}
        public EventStatusParams(TT eEventID, Node pNode, bool bStatus, bool bTestMode, string strMessage) : this(eEventID, pNode, bStatus, bTestMode, strMessage, DateTime.UtcNow) { }
        /// <summary>
        /// Sets a cookie with the current UTC time and Blocked false. The subscriber ends up null
        /// through the TT overload taking bBlocked and strCookie.
        /// </summary>
        public EventStatusParams(TT eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage, string strCookie) : this(eEventID, pNode, iStatus, bTestMode, strMessage, DateTime.UtcNow, false, strCookie) { }
        /// <summary>
        /// Unlike the TT overload taking a cookie, the cookie here is null, not string.Empty.
        /// </summary>
        public EventStatusParams(TT eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage, Subscriber subscriber) : this(eEventID, pNode, iStatus, bTestMode, strMessage, DateTime.UtcNow, false, null, subscriber) { }
        /// <summary>
        /// The only TT form that carries Force and Resend. Like the TT overload taking bBlocked,
        /// strCookie and a subscriber, it sets the id after the base chain, with the time stamped
        /// as UtcNow.
        /// </summary>
        public EventStatusParams(TT eEventID, Node pNode, int iStatus, bool bTestMode, string strMessage, Subscriber subscriber, bool bForce, bool bResend, string strCookie) : this(null, pNode, iStatus, bTestMode, strMessage, DateTime.UtcNow, bForce, bResend, strCookie, subscriber) { _eEventId = eEventID; }

        public TT EEventId { get { return _eEventId; } }
    }
}
