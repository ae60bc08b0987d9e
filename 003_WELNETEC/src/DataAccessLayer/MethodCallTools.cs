using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Transactions;
using Newtonsoft.Json.Linq;
using Solrovia.Unison.Abstractions.Enums;
using WELNETEC.DebugTools;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Turns database change notifications for the method call table into OnMethodCall events, when
    /// this session is a device, or OnMethodCallResponse events, when it is an operator. It also
    /// creates method calls together with their parameter data.
    /// </summary>
    public class MethodCallTools
    {
        private WELNETEC4Main m_pDB;
        private bool m_bMethodCalls;

        public event MethodCallResponseHandler OnMethodCallResponse;

        public event MethodCallHandler OnMethodCall;

        internal MethodCallTools(WELNETEC4Main pDB)
        {
            m_pDB = pDB;
            // Both handlers must be attached. Notifications only set a flag, and the work is done
            // once per batch end.
            m_pDB.OnDbNotify += new DbNofifyHandler(m_pDB_OnDbNotify);
            m_pDB.OnDbBatchEnd += new DbBatchHandler(m_pDB_OnDbBatchEnd);
        }

        #region Event Handlers

        private void m_pDB_OnDbNotify(string tableName, long startVersion, long safeStopVersion)
        {
            // Several notifications in one batch set the same flag, so each batch is processed at
            // most once.
            if (tableName == m_pDB.MethodCalls.TableName)
                m_bMethodCalls = true;
        }

        private void m_pDB_OnDbBatchEnd(long startVersion, long safeStopVersion)
        {
            if (m_bMethodCalls)
            {
                // A subscriber with a Device is treated as a device even if it also has an
                // Operator.
                if (m_pDB.MainSubscriber?.Device != null)
                    CheckMethodCalls(m_pDB.MainSubscriber.Device);
                else if (m_pDB.MainSubscriber?.Operator != null)
                    CheckMethodCallResponses(m_pDB.MainSubscriber, m_pDB.HistoryBatchStartVersion);

                // reset flag
                m_bMethodCalls = false;
            }
        }

        #endregion

        #region Misc

        public void CheckMethodCalls(Device pDevice)
        {
            // Without a subscriber there is nothing to deliver to, so the database is not queried.
            if (OnMethodCall == null)
                return;

            // Parameters are loaded lazily, only when at least one method call is pending. A
            // device with no pending calls costs a single query.
            var paramLookup = (Dictionary<int, List<ParamData>>)null;

            foreach (var item in m_pDB.SpGetMethodCalls(pDevice.Pk))
            {
                if (paramLookup == null)
                {
                    // All parameters for the device are fetched in one query and grouped by
                    // MethodCallPK. This avoids one query per call.
                    paramLookup = m_pDB.SpGetAllMethodCallParams(pDevice.Pk)
                        .GroupBy(x => x.MethodCallPK)
                        .ToDictionary(x => x.Key, x => x.Select(y => new ParamData
                        {
                            DescID = y.ParamDescID,
                            Value = y.ParamValue ?? y.ParamDefaultValue,
                            IsDefault = y.ParamValue == null || y.ParamValue == y.ParamDefaultValue,
                        }).ToList());
                }

                // Each call is handled in its own try, so an exception from one handler is
                // reported and the remaining calls are still delivered.
                try
                {
                    MethodCallData methodCallData;

                    if (paramLookup.TryGetValue(item.MethodCallPK, out List<ParamData> list))
                    {
                        methodCallData = new MethodCallData(m_pDB, item, list);
                    }
                    else
                    {
                        // Calls with no parameter rows get a null list, not an empty one.
                        methodCallData = new MethodCallData(m_pDB, item, null);
                    }

                    OnMethodCall(methodCallData);
                }
                catch (Exception ex)
                {
                    m_pDB.HandleUnhandledException(ex, null);
                }
            }
        }

        public void CheckMethodCallResponses()
        {
            this.CheckMethodCallResponses(m_pDB.MainSubscriber, m_pDB.HistoryBatchStartVersion);
        }

        /// <summary>
        /// fromVersion limits the responses to those at or after that version.
        /// </summary>
        private void CheckMethodCallResponses(Subscriber pSubscriber, long fromVersion)
        {
            // This check comes before the handler check, so a null subscriber throws even when no
            // one is listening.
            if (pSubscriber == null)
                throw new ArgumentNullException("pSubscriber");

            if (OnMethodCallResponse == null)
                return;

            foreach (var item in m_pDB.SpGetMethodCallResponses(pSubscriber.Pk, fromVersion))
            {
                try
                {
                    // The stored integer is cast straight to the enum. An unknown value is passed
                    // through as it is, with no error.
                    var status = (MethodResponseStatus)item.ResponseStatus;
                    OnMethodCallResponse(item.MethodCallPK, status, item.ResponseData, item.Cookie);
                }
                catch (Exception ex)
                {
                    m_pDB.HandleUnhandledException(ex, null);
                }
            }
        }

        #endregion

        #region Make Methd Call


        /// <summary>
        /// 
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pMethod"></param>
        /// <param name="strSourceIP"></param>
        /// <param name="pCallingInstance"></param>
        /// <param name="pCallingCause"></param>
        /// <param name="iOperatorPK">Operator generating the event.</param>
        /// <param name="strCauseText"></param>
        /// <param name="iDelay"></param>
        /// <param name="pResponseSubscriber"></param>
        /// <param name="pData"></param>
        /// <param name="strCookie"></param>
        /// <param name="logType"></param>
        /// <param name="logName"></param>
        /// <param name="sourceUserPk">Source user on the instruction.</param>
        /// <returns></returns>
        /// sourceUserPk - Normally this will be the instruction source. Only where the instruction source is not the alarm source will the alarm source be passed 
        /// through here e.g when an alarm chained instruction is being executed.
        public int MakeMethodCall(Node pNode, Method pMethod, PPageData pData,
                Alarm pCallingInstance, Operator pOperator, string strSourceIp,
                Cause pCallingCause, string strCauseText, int iDelay,
                Subscriber pResponseSubscriber, string strCookie, Guid? sequenceId,
                MethodCallLogType logType = MethodCallLogType.None, string logName = null, int? sourceUserPk = null)
        {
            // if no source ip specified, use our local ip
            if (string.IsNullOrEmpty(strSourceIp))
                strSourceIp = IPGlobalProperties.GetIPGlobalProperties().HostName;

            // declare parameter InstancePK
            int? iAlarmPK = null;
            if (pCallingInstance != null)
                iAlarmPK = pCallingInstance.Pk;

            // An explicit sourceUserPk takes priority over the alarm's source user. With neither
            // given, iUserPK is null.
            var iUserPK = sourceUserPk ?? pCallingInstance?.SourceUserPK;

            // declare parameter CausePK
            int? iCausePK = null;
            if (pCallingCause != null)
                iCausePK = pCallingCause.Pk;

            // check to see if method has standalone bit set, set iDelay to -1 as a result
            if (iDelay == 0 && pMethod.MethodFlags.HasFlag(MethodFlags.Standalone))
                iDelay = -1;

            // if an empty sequenceID is specified, generate new one
            if (sequenceId.HasValue && sequenceId.GetValueOrDefault() == Guid.Empty)
                sequenceId = Guid.NewGuid();

            int iResult = 0;

            // Up to four DoTransactionWork calls can run. Try 1 goes first. A
            // TransactionException, InvalidOperationException or NullReferenceException from it
            // leads to one retry with isRetry true, which swallows those three types. Any other
            // exception from either call reaches the outer catch, which repeats the same pair. If
            // everything fails, 0 is returned and nothing is thrown.
            try
            {
                try
                {
                    // try 1
                    iResult = DoTransactionWork(m_pDB, pNode, pMethod, pData, pOperator,
                        strSourceIp, strCauseText, pResponseSubscriber, strCookie,
                        sequenceId, iDelay, iAlarmPK, iUserPK, iCausePK, logType, logName, false);
                }
                catch (System.Transactions.TransactionException)
                {
                    // Retry here too because we're working inside the unfortunately broken UDS/Msagdotnet transactions
                    iResult = DoTransactionWork(m_pDB, pNode, pMethod, pData, pOperator,
                        strSourceIp, strCauseText, pResponseSubscriber, strCookie,
                        sequenceId, iDelay, iAlarmPK, iUserPK, iCausePK, logType, logName, true);
                }
                catch (InvalidOperationException)
                {
                    // Retry here too because we're working inside the unfortunately broken UDS/Msagdotnet transactions
                    iResult = DoTransactionWork(m_pDB, pNode, pMethod, pData, pOperator,
                        strSourceIp, strCauseText, pResponseSubscriber, strCookie,
                        sequenceId, iDelay, iAlarmPK, iUserPK, iCausePK, logType, logName, true);
                }
                catch (NullReferenceException)
                {
                    // Retry here too because we're working inside the unfortunately broken UDS/Msagdotnet transactions
                    iResult = DoTransactionWork(m_pDB, pNode, pMethod, pData, pOperator,
                        strSourceIp, strCauseText, pResponseSubscriber, strCookie,
                        sequenceId, iDelay, iAlarmPK, iUserPK, iCausePK, logType, logName, true);
                }

            }
            catch (Exception ex)
            {
                // Failures of the second pair are only logged here, never rethrown. Callers must
                // check for a 0 result instead of catching.
                try
                {
                    DebugTools.DebugTools.DebugLog(DebugLevel.Warning,
                        $"DoTransactionWork failed - outer catch: {ex.Message}. Retrying");
                    // Retry here too because we're working inside the unfortunately broken UDS/Msagdotnet transactions
                    try
                    {
                        // try 2
                        iResult = DoTransactionWork(m_pDB, pNode, pMethod, pData, pOperator,
                            strSourceIp, strCauseText, pResponseSubscriber, strCookie,
                            sequenceId, iDelay, iAlarmPK, iUserPK, iCausePK, logType, logName, false);
                    }
                    catch (System.Transactions.TransactionException)
                    {
                        // Retry here too because we're working inside the unfortunately broken UDS/Msagdotnet transactions
                        iResult = DoTransactionWork(m_pDB, pNode, pMethod, pData, pOperator,
                            strSourceIp, strCauseText, pResponseSubscriber, strCookie,
                            sequenceId, iDelay, iAlarmPK, iUserPK, iCausePK, logType, logName, true);
                    }
                    catch (InvalidOperationException)
                    {
                        // Retry here too because we're working inside the unfortunately broken UDS/Msagdotnet transactions
                        iResult = DoTransactionWork(m_pDB, pNode, pMethod, pData, pOperator,
                            strSourceIp, strCauseText, pResponseSubscriber, strCookie,
                            sequenceId, iDelay, iAlarmPK, iUserPK, iCausePK, logType, logName, true);
                    }
                    catch (NullReferenceException)
                    {
                        // Retry here too because we're working inside the unfortunately broken UDS/Msagdotnet transactions
                        iResult = DoTransactionWork(m_pDB, pNode, pMethod, pData, pOperator,
                            strSourceIp, strCauseText, pResponseSubscriber, strCookie,
                            sequenceId, iDelay, iAlarmPK, iUserPK, iCausePK, logType, logName, true);
                    }

                }
                catch (Exception exx)
                {
                    DebugTools.DebugTools.DebugLog(DebugLevel.Error,
                        $"DoTransactionWork throws an Exception - outer catch: {exx}");
                }
            }

            return iResult;
        }

        /// <summary>
        /// isRetry controls only what happens to the three transaction error types. False rethrows
        /// them to the caller; true logs them and returns 0.
        /// </summary>
        private int DoTransactionWork(WELNETEC4Main db, Node pNode, Method pMethod, PPageData pData,
            Operator pOperator,
            string strSourceIP, string strCauseText,
            Subscriber pResponseSubscriber, string strCookie,
            Guid? SequenceID, int? iWait, int? iAlarmPK, int? iUserPK, int? iCausePK, MethodCallLogType logType, string logName = null,
            bool isRetry = false)
        {
            // Stays 0 unless SpMakeMethodCall returns. A 0 result therefore means the row was not
            // created.
            var iResult = 0;

            // Everything in this lambda runs in one transaction, so the method call row and the
            // saved page data commit or roll back together.
            var bRetryFailed = false;
            try
            {
            db.PerformInTransaction(() =>
            {
                try
                {
                    // declare parameter OperatorPK
                    int? iOperatorPK = null;
                    // The operator and response subscriber are optional and are stored as null
                    // when absent.
                    if (pOperator != null)
                        iOperatorPK = pOperator.Pk;

                    int? iResSubscriberPK = null;
                    if (pResponseSubscriber != null)
                        iResSubscriberPK = pResponseSubscriber.Pk;

                    var iMethodCallPK = db.SpMakeMethodCall(pNode.Pk, pMethod.Pk, iOperatorPK, strSourceIP, iWait, pNode.Device_fk, pMethod.QueueID, 
                        SequenceID, iAlarmPK, iUserPK, iCausePK, strCauseText, iResSubscriberPK, strCookie, pNode.Pk, null, (int)logType, logName);

                    if (pData != null)
                    {
                        // The owner is looked up by the new primary key inside the same
                        // transaction, so pData is linked to the row just inserted before it is
                        // saved.
                        pData.PPageOwner = db.MethodCalls.FindEntityById(iMethodCallPK, false);
                        pData.Save();
                    }

                    iResult = iMethodCallPK;
                }
                catch (System.Transactions.TransactionException txnEx)
                {
                    // On a first attempt the exception is rethrown so MakeMethodCall can try
                    // again. On a retry it is only logged and swallowed, and iResult stays 0.
                    if (!isRetry)
                    {
                        DebugTools.DebugTools.DebugLog(DebugLevel.Warning, "DoTransactionWork failed: " + txnEx.Message + ". Retrying");
                        throw;
                    }
                    DebugTools.DebugTools.DebugLog(DebugLevel.Error, $"DoTransactionWork throws an TransactionAbortedException: {txnEx}");
                    bRetryFailed = true;
                    throw;
                }
                catch (InvalidOperationException InvOpEx)
                {
                    if (!isRetry)
                    {
                        DebugTools.DebugTools.DebugLog(DebugLevel.Warning, "DoTransactionWork failed: " + InvOpEx.Message + ". Retrying");
                        throw;
                    }
                    DebugTools.DebugTools.DebugLog(DebugLevel.Error, $"DoTransactionWork throws an InvalidOperationException: {InvOpEx}");
                    bRetryFailed = true;
                    throw;
                }
                catch (NullReferenceException NulRefEx)
                {
                    if (!isRetry)
                    {
                        DebugTools.DebugTools.DebugLog(DebugLevel.Warning, "DoTransactionWork failed: " + NulRefEx.Message + ". Retrying");
                        throw;
                    }
                    DebugTools.DebugTools.DebugLog(DebugLevel.Error, $"DoTransactionWork throws an NullReferenceException: {NulRefEx}");
                    bRetryFailed = true;
                    throw;
                }
            });
            }
            catch (Exception) when (bRetryFailed)
            {
                // Already logged; the transaction was rolled back and iResult stays 0.
            }

            return iResult;
        }

        #region Overloads

        /// <summary>
        /// Makes a method call.
        /// </summary>
        /// <param name="pNode">The node that will execute the method.</param>
        /// <param name="pMethod">The method to be executed.</param>
        /// <param name="strSourceIP">The source IP address of the operator or application
        /// that initiated the execution of the method.</param>
        /// <param name="iOperatorPK">If there is an interface display action or script
        /// associated with the method, this parameter should be supplied. It identifies
        /// the operator that executed the method so that the script or display 
        /// can evaluate method parameters when they contain dynamic codes that refer to the
        /// operator.</param>
        /// <param name="strCauseText"></param>
        /// <param name="iDelay"></param>
        /// <param name="pData"></param>
        /// <param name="pResponseSubscriber">Subscriber.</param>
        /// <param name="strCookie">A cookie that will be returned in event 'ASO_WELNETEC4MethodCallResponse'.</param>
        /// <param name="logType"></param>
        /// <param name="logName"></param>
        /// <returns> The pk field of the method call (always >= 1)</returns>
        public int MakeMethodCall(Node pNode, Method pMethod, PPageData pData, Operator pOperator, string strSourceIP, Cause pCallingCause, string strCauseText, int iDelay, Subscriber pResponseSubscriber, string strCookie, MethodCallLogType logType = MethodCallLogType.None, string logName = null)
        {
            // A fresh sequence ID is generated for each call made through this overload, and no
            // alarm is linked.
            return MakeMethodCall(pNode, pMethod, pData, null, pOperator, strSourceIP, pCallingCause, strCauseText, iDelay, pResponseSubscriber, strCookie, Guid.NewGuid(), logType, logName);

        }


        /// <summary>
        /// Makes a method call.
        /// </summary>
        /// <param name="pNode">The node that will execute the method.</param>
        /// <param name="pMethod">The method to be executed.</param>
        /// <param name="iOperatorPK">If there is an interface display action or script
        /// associated with the method, this parameter should be supplied. It identifies
        /// the operator that executed the method so that the script or display 
        /// can evaluate method parameters when they contain dynamic codes that refer to the
        /// operator.</param>
        /// <param name="strCauseText"></param>
        /// <param name="iDelay"></param>
        /// <param name="pData"></param>
        /// <param name="pResponseSubscriber">Subscriber.</param>
        /// <param name="strCookie">A cookie that will be returned in event 'ASO_WELNETEC4MethodCallResponse'.</param>
        /// <param name="logType"></param>
        /// <param name="logName"></param>
        /// <returns> The pk field of the method call (always >= 1)</returns>
        public int MakeMethodCall(Node pNode, Method pMethod, PPageData pData, Operator pOperator, Cause pCallingCause, string strCauseText, int iDelay, Subscriber pResponseSubscriber, string strCookie, MethodCallLogType logType = MethodCallLogType.None, string logName = null)
        {
            // The empty source IP is replaced by the local host name in the full overload.
            return MakeMethodCall(pNode, pMethod, pData, null, pOperator, "", pCallingCause, strCauseText, iDelay, pResponseSubscriber, strCookie, Guid.NewGuid(), logType, logName);

        }
        /// <summary>
        /// Makes a method call.
        /// </summary>
        /// <param name="pNode">The node that will execute the method.</param>
        /// /// <param name="pMethod">The method to be executed.</param>
        /// <param name="iOperatorPK">If there is an interface display action or script
        /// associated with the method, this parameter should be supplied. It identifies
        /// the operator that executed the method so that the script or display 
        /// can evaluate method parameters when they contain dynamic codes that refer to the
        /// operator.</param>
        /// <param name="iDelay"></param>
        /// <param name="pData"></param>
        /// <param name="pResponseSubscriber">Subscriber.</param>
        /// <param name="strCookie">A cookie that will be returned in event 'ASO_WELNETEC4MethodCallResponse'.</param>
        /// <param name="logType"></param>
        /// <param name="logName"></param>
        /// <returns> The pk field of the method call (always >= 1)</returns>
        public int MakeMethodCall(Node pNode, Method pMethod, PPageData pData, Operator pOperator, int iDelay, Subscriber pResponseSubscriber, string strCookie, MethodCallLogType logType, string logName)
        {
            // Creates the call with no cause and empty cause text.
            return MakeMethodCall(pNode, pMethod, pData, pOperator, null, "", iDelay, pResponseSubscriber, strCookie, logType, logName);
        }
        /// <summary>
        /// Makes a method call.
        /// </summary>
        /// <param name="pNode">The node that will execute the method.</param>
        /// <param name="pMethod">The method to be executed.</param>
        /// <param name="iOperatorPK">If there is an interface display action or script
        /// associated with the method, this parameter should be supplied. It identifies
        /// the operator that executed the method so that the script or display 
        /// can evaluate method parameters when they contain dynamic codes that refer to the
        /// operator.</param>
        /// <param name="iDelay"></param>
        /// <param name="pData"></param>
        /// <param name="pResponseSubscriber">Subscriber.</param>
        /// <param name="strCookie">A cookie that will be returned in event 'ASO_WELNETEC4MethodCallResponse'.</param>
        /// <param name="logType"></param>
        /// <param name="logName"></param>
        /// <returns> The pk field of the method call (always >= 1)</returns>
        public int MakeMethodCall(Node pNode, Method pMethod, PPageData pData, Operator pOperator, int iDelay, Subscriber pResponseSubscriber, Alarm pCallingInstance, string strCookie, MethodCallLogType logType = MethodCallLogType.None, string logName = null)
        {
            // This is the only shorter overload that links an alarm. Its source user then comes
            // from that alarm, because sourceUserPk is not passed.
            return MakeMethodCall(pNode, pMethod, pData, pCallingInstance, pOperator, "", null, "", iDelay, pResponseSubscriber, strCookie, Guid.NewGuid(), logType, logName);
        }

        /// <summary>
        /// Makes a method call.
        /// </summary>
        /// <param name="pNode">The node that will execute the method.</param>
        /// /// <param name="pMethod">The method to be executed.</param>
        /// <param name="iOperatorPK">If there is an interface display action or script
        /// associated with the method, this parameter should be supplied. It identifies
        /// the operator that executed the method so that the script or display 
        /// can evaluate method parameters when they contain dynamic codes that refer to the
        /// operator.</param>
        /// <param name="iDelay"></param>
        /// <param name="pData"></param>
        /// <param name="pResponseSubscriber">Subscriber.</param>
        /// <param name="strCookie">A cookie that will be returned in event 'ASO_WELNETEC4MethodCallResponse'.</param>
        /// <param name="logType"></param>
        /// <param name="logName"></param>
        /// <returns> The pk field of the method call (always >= 1)</returns>
        public int MakeMethodCall(Node pNode, Method pMethod, PPageData pData, int iDelay, Subscriber pResponseSubscriber, string strCookie, MethodCallLogType logType = MethodCallLogType.None, string logName = null)
        {
            // Creates the call with no operator and no cause. It forwards to the overload that
            // generates a new sequence ID.
            return MakeMethodCall(pNode, pMethod, pData, null, null, "", iDelay, pResponseSubscriber, strCookie, logType, logName);
        }

        public int MakeMethodCall(Node pNode, Method pMethod, PPageData pData, int iDelay, string logName)
        {
            // No response subscriber or cookie is passed, so any responses are not tied to a
            // session.
            return MakeMethodCall(pNode, pMethod, pData, null, null, "", iDelay, null, null, MethodCallLogType.None, logName);
        }

        /// <summary>
        /// Makes a method call.
        /// </summary>
        /// <param name="pNode">The node that will execute the method.</param>
        /// /// <param name="pMethod">The method to be executed.</param>
        /// <param name="iOperatorPK">If there is an interface display action or script
        /// associated with the method, this parameter should be supplied. It identifies
        /// the operator that executed the method so that the script or display 
        /// can evaluate method parameters when they contain dynamic codes that refer to the
        /// operator.</param>
        /// <param name="iDelay"></param>
        /// <param name="pData"></param>
        /// <param name="logType"></param>
        /// <param name="logName"></param>
        /// <returns> The pk field of the method call (always >= 1)</returns>
        public int MakeMethodCall(Node pNode, Method pMethod, PPageData pData, int iDelay, MethodCallLogType logType = MethodCallLogType.None, string logName = null)
        {
            // Same as the overload above, but without a response subscriber, so any responses are
            // not tied to a session.
            return MakeMethodCall(pNode, pMethod, pData, null, null, "", iDelay, null, null, logType, logName);
        }

        #endregion

        #endregion
    }
}
