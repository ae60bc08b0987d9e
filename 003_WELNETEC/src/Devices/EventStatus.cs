/*
 * Holds the latest reported state of one event: status level, test mode, message, time, blocked
 * flag, cookie, source address and the person behind it. The constructor and every later update go
 * through SetNewStatus, which also records whether the status rose or fell against the value it
 * replaces.
 */
using System;

namespace WELNETEC.Devices
{
    public class EventStatus
    {
        public EventStatus(int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie,
            string sourceIP, string personName, int? operatorPK, int? userPK)
        {
            SetNewStatus(iStatus, bTestMode, strMessage, dtEventTime, bBlocked, strCookie, sourceIP, personName, operatorPK, userPK);
        }

        public void SetNewStatus(int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, string strCookie, string sourceIP,
            string personName, int? operatorPK, int? userPK)
        {
            // This comparison must run before Status is overwritten below. On the first call from
            // the constructor Status is still 0, so a non-negative status counts as Increase. An
            // equal status also counts as Increase: 2 then 2 gives Increase, while 3 then 1 gives
            // Decrease.
            if (iStatus >= Status)
                LastChangeDir = EventValueChangeDir.Increase;
            else
                LastChangeDir = EventValueChangeDir.Decrease;

            Status = iStatus;
            TestMode = bTestMode;
            Message = strMessage;
            EventTime = dtEventTime;
            Blocked = bBlocked;
            Cookie = strCookie;
            SourceIP = sourceIP;
            PersonName = personName;
            OperatorPK = operatorPK;
            UserPK = userPK;
        }

        public int Status { get; private set; }
        public bool TestMode { get; private set; }
        public string Message { get; private set; }
        public DateTime EventTime { get; private set; }
        public bool Blocked { get; private set; }
        public string Cookie { get; private set; }
        public string SourceIP { get; private set; }
        public string PersonName { get; private set; }
        public int? OperatorPK { get; private set; }
        public int? UserPK { get; private set; }
        public EventValueChangeDir LastChangeDir { get; private set; }
    }
}
