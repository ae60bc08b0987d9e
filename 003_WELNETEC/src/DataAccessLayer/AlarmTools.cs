/*
 * Drives alarm state changes by calling stored procedures on the shared WELNETEC4Main context:
 * running alarm actions, acknowledging, de-acknowledging, taking over, resetting and closing. The
 * short overloads funnel into one full-argument method per operation and fill in defaults on the
 * way. An empty source becomes this machine's host name, a null operator becomes Operator.SysOp,
 * and autoReset or autoClose come from the alarm type. Each call that takes a Guid is given a new
 * one.
 */
using System;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    public class AlarmTools
    {
        /// <summary>
        /// Set by the internal constructor; every method here calls through it, and none replaces
        /// it.
        /// </summary>
        private WELNETEC4Main m_pMainDB;

        internal AlarmTools(WELNETEC4Main pMainDB)
        {
            m_pMainDB = pMainDB;
        }

        /// <summary>
        /// The status enum is passed as its integer value; the -1 and null arguments are the same
        /// on every call from here.
        /// </summary>
        public void ExecuteAlarmActions(Alarm pAlarm, Node alarmNode, ActionTriggerCode eStatus, string strSourceIP)
        {
            if (string.IsNullOrEmpty(strSourceIP))
            {
                // The fallback value is the local host name from IPGlobalProperties rather than an
                // address.
                strSourceIP = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName;
            }
            m_pMainDB.SpExecAlarmActions(pAlarm.Pk, pAlarm.AlarmType_fk, pAlarm.Term_fk, alarmNode.Pk, (Int32)eStatus, -1, pAlarm.TestMode, strSourceIP, Guid.NewGuid(), null);
        }

        public void ExecuteAlarmActions(Alarm pAlarm, Node alarmNode, ActionTriggerCode eStatus)
        {
            ExecuteAlarmActions(pAlarm, alarmNode, eStatus, null);
        }

        public void AckAlarm(Alarm pAlarm, Operator pOperator, string strSourceIP)
        {
            // Takes autoReset and autoClose from the alarm's type, so pAlarm.AlarmType must be
            // reachable.
            AckAlarm(pAlarm, pAlarm.AlarmType.AutoReset, pAlarm.AlarmType.AutoClose, pOperator, strSourceIP);
        }

        public void AckAlarm(Alarm pAlarm, bool autoReset, bool autoClose, Operator pOperator, string strSourceIP, bool forceOverride = false)
        {
            if (string.IsNullOrEmpty(strSourceIP))
            {
                strSourceIP = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName;
            }

            if (pOperator == null)
            {
                pOperator = Operator.SysOp;
            }

            // pAlarm.Term must resolve, because its Node_fk is passed. The last argument is true
            // when forceOverride is set or the operator is a SuperUser, and forceOverride is also
            // passed on its own.
            m_pMainDB.SpAckAlarm(pAlarm.Pk, pAlarm.AlarmType_fk, pAlarm.Term_fk, pAlarm.Term.Node_fk, autoReset, autoClose, pOperator.Pk, pOperator.Name, strSourceIP, Guid.NewGuid(), forceOverride, forceOverride || pOperator.OperatorType == OperatorType.SuperUser);
        }

        public void DeAckAlarm(Alarm pAlarm, Operator pOperator, bool forceOverride = false)
        {
            if (pOperator == null)
            {
                pOperator = Operator.SysOp;
            }

            // There is no source parameter here; the host name is always used, as in
            // TakeOveralarm.
            string sourceIp = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName;
            m_pMainDB.SpDeAckAlarm(pAlarm.Pk, pOperator.Pk, pOperator.Name, sourceIp, forceOverride);
        }

        public void TakeOveralarm(Alarm pAlarm, Operator pOperator)
        {
            if (pOperator == null)
            {
                pOperator = Operator.SysOp;
            }

            string sourceIp = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName;
            m_pMainDB.SpTakeOverAlarm(pAlarm.Pk, pOperator.Pk, pOperator.Name, sourceIp);

        }
        public void AckAlarm(Alarm pAlarm, Operator pOperator)
        {
            AckAlarm(pAlarm, pOperator, null);
        }

        public void ResetAlarm(Alarm pAlarm, bool autoClose, Operator pOperator, string strSourceIp, bool forceOverride = false)
        {
            if (string.IsNullOrEmpty(strSourceIp))
            {
                strSourceIp = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName;
            }

            if (pOperator == null)
            {
                pOperator = Operator.SysOp;
            }
            // Same override rule as AckAlarm: a SuperUser operator gets the final flag even
            // without forceOverride.
            m_pMainDB.SpResetAlarm(pAlarm.Pk, pAlarm.AlarmType_fk, pAlarm.Term_fk, pAlarm.Term.Node_fk, autoClose, pOperator.Pk, pOperator.Name, strSourceIp, Guid.NewGuid(), forceOverride, forceOverride || pOperator.OperatorType == OperatorType.SuperUser);
        }

        public void ResetAlarm(Alarm pAlarm, Operator pOperator, string strSourceIp, bool overrideAlarmActions = false)
        {
            // overrideAlarmActions is passed on as forceOverride, and autoClose comes from the
            // alarm type.
            ResetAlarm(pAlarm, pAlarm.AlarmType.AutoClose, pOperator, strSourceIp, overrideAlarmActions);
        }

        public void ResetAlarm(Alarm pAlarm, Operator pOperator)
        {
            ResetAlarm(pAlarm, pOperator, null);
        }

        public void CloseAlarm(Alarm pAlarm, Operator pOperator, string strSourceIP, bool forceOverride = false)
        {
            if (string.IsNullOrEmpty(strSourceIP))
            {
                strSourceIP = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName;
            }

            if (pOperator == null)
            {
                pOperator = Operator.SysOp;
            }
            m_pMainDB.SpCloseAlarm(pAlarm.Pk, pAlarm.AlarmType_fk, pAlarm.Term_fk, pAlarm.Term.Node_fk, pOperator.Pk, pOperator.Name, strSourceIP, Guid.NewGuid(), forceOverride, forceOverride || pOperator.OperatorType == OperatorType.SuperUser);
        }

        public void CloseAlarm(Alarm pAlarm, Operator pOperator)
        {
            CloseAlarm(pAlarm, pOperator, null);
        }
    }
}
