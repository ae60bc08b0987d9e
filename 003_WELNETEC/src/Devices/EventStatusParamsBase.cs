/*
 * Carries one event status report for a node to the code that processes it: status value, test
 * mode, message, time, force/resend/blocked flags, cookie, the subscriber that triggered it, and
 * the person responsible. Every constructor funnels into the full one. Missing flags become false,
 * a missing cookie becomes string.Empty, a missing subscriber becomes null and a missing time
 * becomes DateTime.UtcNow. The person is set directly or through the write-only Operator and User
 * properties, and ApplyEventPerson fills it in from the method call or a default operator when
 * nothing was supplied.
 */
using System;
using System.Linq;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    public class EventStatusParamsBase
    {
        protected Event _pEvent;
        protected Node _pNode;
        protected int _iStatus;
        protected bool _bTestMode;
        protected string _strMessage;
        protected DateTime _dtEventTime;
        protected bool _bForce;
        protected bool _bResend;
        protected bool _bBlocked;
        protected string _strCookie;
        protected Subscriber _actionSubscriber;

        /// <summary>
        /// This is the only constructor that assigns fields. It stores the arguments as given, with
        /// no null or range checks.
        /// </summary>
        protected EventStatusParamsBase(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bForce, bool bResend, bool bBlocked, string strCookie, Subscriber actionSubscriber = null)
        {
            _pEvent = pEvent;
            _pNode = pNode;
            _iStatus = iStatus;
            _bTestMode = bTestMode;
            _strMessage = strMessage;
            _dtEventTime = dtEventTime;
            _bForce = bForce;
            _bResend = bResend;
            _bBlocked = bBlocked;
            _strCookie = strCookie;
            _actionSubscriber = actionSubscriber;
        }

        /// <summary>
        /// Same as the full form with Blocked false.
        /// </summary>
        protected EventStatusParamsBase(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bForce, bool bResend, string strCookie, Subscriber actionSubscriber = null)
            : this(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, bForce, bResend, false, strCookie, actionSubscriber)
        { }
        
        /// <summary>
        /// Force and Resend are false. The subscriber has no default, which keeps this overload
        /// distinct from the one taking bForce and bResend.
        /// </summary>
        protected EventStatusParamsBase(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie, Subscriber actionSubscriber)
            : this(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, false, false, bBlocked, strCookie, actionSubscriber)
        { }

        /// <summary>
        /// A true status maps to 1 and false to 0. Force and Resend are false and the subscriber is
        /// null.
        /// </summary>
        protected EventStatusParamsBase(Event pEvent, Node pNode, bool bStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie)
            : this(pEvent, pNode, bStatus ? 1 : 0, bTestMode, strMessage, dtEventTime, false, false, bBlocked, strCookie, null)
        { }

        protected EventStatusParamsBase(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, string strCookie, Subscriber actionSubscriber = null)
            : this(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, false, false, strCookie, actionSubscriber)
        { }

        /// <summary>
        /// The cookie becomes string.Empty, not null, and no subscriber is attached.
        /// </summary>
        protected EventStatusParamsBase(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime)
            : this(pEvent, pNode, iStatus, bTestMode, strMessage, dtEventTime, false, false, string.Empty, null)
        { }
        
        /// <summary>
        /// The time is DateTime.UtcNow when this constructor runs. Flags are false and the cookie
        /// is string.Empty.
        /// </summary>
        protected EventStatusParamsBase(Event pEvent, Node pNode, int iStatus, bool bTestMode, string strMessage, Subscriber actionSubscriber = null)
            : this(pEvent, pNode, iStatus, bTestMode, strMessage, DateTime.UtcNow, string.Empty, actionSubscriber)
        { }
        protected EventStatusParamsBase(Event pEvent, Node pNode, bool bStatus, bool bTestMode, string strMessage, DateTime dtEventTime)
            : this(pEvent, pNode, bStatus ? 1 : 0, bTestMode, strMessage, dtEventTime, false, false, string.Empty, null)
        { }
        protected EventStatusParamsBase(Event pEvent, Node pNode, bool bStatus, bool bTestMode, string strMessage)
            : this(pEvent, pNode, bStatus ? 1 : 0, bTestMode, strMessage, DateTime.UtcNow)
        { }

        internal void ApplyEventPerson(Operator defaultOperator)
        {
            // Acts only when no operator key, no user key and no non-blank name were supplied; a
            // name of only spaces counts as absent. The operator then comes from MethodCall when
            // it is set and carries one, else from defaultOperator. If both are null, all three
            // person fields are left empty.
            if (!OperatorPK.HasValue && !UserPK.HasValue && string.IsNullOrWhiteSpace(PersonName))
            {
                // Not sent. Use whatever is available.
                Operator = MethodCall?.Operator ?? defaultOperator;
            }
        }
        
        // Instances
        public Event PEvent { get { return _pEvent; } set { _pEvent = value; } }
        public Node PNode { get { return _pNode; } }
        public int IStatus { get { return _iStatus; } }
        public bool BTestMode { get { return _bTestMode; } }
        public string StrMessage { get { return _strMessage; } }
        public DateTime DtEventTime { get {return _dtEventTime; } }
        public bool BForce { get { return _bForce; } }
        public bool BResend { get { return _bResend; } }
        public bool BBlocked { get { return _bBlocked; } set { _bBlocked = value; } }
        public string StrCookie { get { return _strCookie; } }
        public Subscriber ActionSubscriber { get { return _actionSubscriber; } set { _actionSubscriber = value; } }
        public MethodCall MethodCall { get; set; }
                
        /// <summary>
        /// May contain free formed text. Typically this will be set through MethodCall level
        /// but is available to set from a driver.
        /// </summary>
        public string PersonName { get; set; }

        /// <summary>
        /// These keys are normally filled through the Operator or User setters, and at most one of
        /// them is non-null after either setter.
        /// </summary>
        public int? OperatorPK { get; internal set; }
        public int? UserPK { get; internal set; }
        
        /// <summary>
        /// A write-only property: assigning it copies the operator's name and key and clears
        /// UserPK, so a report names an operator or a user but not both. Assigning null clears all
        /// three fields.
        /// </summary>
        public Operator Operator
        {
            set
            {
                PersonName = value?.Name;
                OperatorPK = value?.Pk;
                UserPK = null;
            }
        }

        /// <summary>
        /// This mirrors Operator: it sets the user's name and key and clears OperatorPK, and
        /// assigning null clears all three fields.
        /// </summary>
        public User User
        {
            set
            {
                PersonName = value?.Name;
                UserPK = value?.Pk;
                OperatorPK = null;
            }
        }
    }
}
