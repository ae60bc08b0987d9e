/*
 * Wraps one row of a method-call stored-procedure result and lets a handler answer that call.
 * Entity properties are found by key through the shared WELNETEC4Main context on each access.
 * Responses go through SpRespondMethodCall and, for statuses other than InProgress of methods
 * without NoLog, also through SpLogMethodCall. The object tracks whether a response was made, the
 * last status and the progress percentage. As a property-page object, it returns parameters from a
 * list supplied at construction, and the generic subclass adds the method ID as an enum.
 */
using WELNETEC.Properties;
using WELNETEC.Support;
using Solrovia.Unison.Abstractions.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELNETEC.DataAccessLayer
{
    public class MethodCallData : IPPageObject
    {
        private readonly SpGetMethodCallsResult m_pData;
        private readonly WELNETEC4Main m_pMainDB;
        private bool m_bResponseMade;
        private int m_iPercentage;
        private MethodResponseStatus m_eLastStatus;
        /// <summary>
        /// Returned as-is by GetParams, and shared by reference with instances made by the copy
        /// constructor.
        /// </summary>
        private readonly List<ParamData> m_pCachedParams;

        public MethodCallData(WELNETEC4Main pMainDB, SpGetMethodCallsResult pData, List<ParamData> pCachedParams)
        {
            m_pMainDB = pMainDB;
            m_pData = pData;
            m_bResponseMade = false;
            m_iPercentage = 0;
            m_pCachedParams = pCachedParams;
        }

        /// <summary>
        /// Copies the response state and the progress group, and shares the data row, context and
        /// cached params with the source; Tag and the progress timeout values start at their
        /// defaults.
        /// </summary>
        public MethodCallData(MethodCallData pCallData)
            : this(pCallData.m_pMainDB, pCallData.m_pData, pCallData.m_pCachedParams)
        {
            m_bResponseMade = pCallData.m_bResponseMade;
            m_iPercentage = pCallData.m_iPercentage;
            m_eLastStatus = pCallData.m_eLastStatus;
            AutomaticMethodProgressGroup = pCallData.AutomaticMethodProgressGroup;
        }

        internal WELNETEC4Main MainDB
        {
            get { return m_pMainDB; }
        }

        /// <summary>
        /// Each access calls FindEntityById again, and a null key gives null without a lookup; this
        /// holds for the entity properties below as well.
        /// </summary>
        public Node SourceNode
        {
            get { return m_pData.SourceNodePK == null ? null : m_pMainDB.Nodes.FindEntityById(m_pData.SourceNodePK.Value); }
        }

        public Node Node
        {
            get { return m_pMainDB.Nodes.FindEntityById(m_pData.NodePK); }
        }

        public Method Method
        {
            get { return m_pMainDB.Methods.FindEntityById(m_pData.MethodPK); }
        }

        public Alarm Alarm
        {
            get { return m_pData.AlarmPK == null ? null : m_pMainDB.Alarms.FindEntityById(m_pData.AlarmPK.Value); }
        }

        public Cause Cause
        {
            get { return m_pData.CausePK == null ? null : m_pMainDB.Causes.FindEntityById(m_pData.CausePK.Value); }
        }

        public string CauseText
        {
            get { return m_pData.CauseText; }
        }

        public MethodCallLogType LogType
        {
            get { return m_pData.LogType; }
        }

        public string LogName
        {
            get { return m_pData.LogName; }
        }

        public Operator Operator
        {
            get { return m_pData.OperatorPK == null ? null : m_pMainDB.Operators.FindEntityById(m_pData.OperatorPK.Value); }
        }

        /// <summary>
        /// Whole seconds since activation, truncated toward zero. ActivationDate is subtracted from
        /// UtcNow as is, so a future activation gives a negative value.
        /// </summary>
        public int SecondsOld
        {
            get
            {
                return (int)(DateTime.UtcNow - m_pData.ActivationDate).TotalSeconds;
            }
        }

        /// <summary>
        /// True when the row is flagged as a recall or was activated before
        /// MethodCall.RecallDateLimit.
        /// </summary>
        public bool IsRecall
        {
            get
            {
                return m_pData.IsRecall ||
                       m_pData.ActivationDate < MethodCall.RecallDateLimit;
            }
        }

        public string SourceIP
        {
            get { return m_pData.SourceIP; }
        }

        public MethodCall MethodCall
        {
            get { return m_pMainDB.MethodCalls.FindEntityById(m_pData.MethodCallPK); }
        }

        public int MethodCallPK
        {
            get { return m_pData.MethodCallPK; }
        }

        /// <summary>
        /// Records the status through SpRespondMethodCall, passing the node, the queue ID and
        /// whether the method has the Persistent flag. Unless the status is InProgress or the
        /// method has NoLog, it then writes a log row. In that row a missing alarm, alarm type or
        /// cause is logged as 0 or null, and a missing operator as Operator.SysOp. Node and Method
        /// must resolve, since both are dereferenced.
        /// </summary>
        public void MakeResponse(MethodResponseStatus eStatus, string strResponse)
        {
            // Looked up once and reused, since the property calls FindEntityById on each access.
            Method method = Method;

            MainDB.SpRespondMethodCall(m_pData.MethodCallPK, (int)eStatus, strResponse,
                m_pData.NodePK, m_pData.QueueID, method.MethodFlags.HasFlag(MethodFlags.Persistent));

            // Set only after the database call returns, so an exception from SpRespondMethodCall
            // leaves ResponseMade and LastResponse unchanged.
            m_bResponseMade = true;
            m_eLastStatus = eStatus;

            if ((method.MethodFlags & MethodFlags.NoLog) == MethodFlags.None && eStatus != MethodResponseStatus.InProgress)
            {
                Node node = Node;
                Alarm alarm = Alarm;
                AlarmType alarmType = alarm?.AlarmType;
                Cause cause = Cause;
                Operator op = Operator ?? Operator.SysOp;

                MainDB.SpLogMethodCall(m_pData.MethodCallPK, (int)eStatus, strResponse, method.Pk, method.Name,
                                       node.Pk, node.Name, node.Label, SourceIP, m_pData.ActivationDate,
                                       alarm?.Pk ?? 0, alarmType?.Pk ?? 0, alarmType?.Name, alarm?.SourceUserPK, alarm?.SourcePersonName,
                                       op.Pk, op.Name,
                                       cause?.Pk ?? 0, cause?.Name,
                                       m_pData.CauseText, m_pData.LogType, m_pData.LogName);
            }
        }

        /// <summary>
        /// Issues a new call through MethodCallTools; from mCall only SourceIP and Subscriber are
        /// used, and the other optional arguments go as null or 0.
        /// </summary>
        public int MakeMethodCall(Node node, Method method, MethodCall mCall, Operator op, MethodCallLogType logType, string logName)
        {
            return MainDB.MethodCallTools.MakeMethodCall(node, method, null, op, mCall.SourceIP, null,
                null, 0, mCall.Subscriber, null, logType, logName);
        }

        /// <summary>
        /// A recall is answered with HandledWithRecall instead of Handled.
        /// </summary>
        public void MakeHandledResponse(string strResponse, bool bRecall)
        {
            if (bRecall)
            {
                MakeResponse(MethodResponseStatus.HandledWithRecall, strResponse);
                return;
            }
            MakeResponse(MethodResponseStatus.Handled, strResponse);
        }

        public void MakeHandledResponse(bool bRecall)
        {
            MakeHandledResponse(string.Empty, bRecall);
        }

        /// <summary>
        /// A recall is answered with CanceledWithRecall instead of Canceled.
        /// </summary>
        public void MakeCanceledResponse(string strResponse, bool bRecall)
        {
            if (bRecall)
            {
                MakeResponse(MethodResponseStatus.CanceledWithRecall, strResponse);
                return;
            }
            MakeResponse(MethodResponseStatus.Canceled, strResponse);
        }

        public void MakeCanceledResponse(bool bRecall)
        {
            MakeCanceledResponse(string.Empty, bRecall);
        }

        /// <summary>
        /// Sent as InProgress with text such as "40% copying" for 40 and "copying". The percentage
        /// is stored only after the database call returns, and such responses are never logged.
        /// </summary>
        public void MakeProgressResponse(int iPercentage, string strResponse)
        {
            MakeResponse(MethodResponseStatus.InProgress, string.Format("{0}% {1}", iPercentage, strResponse));
            m_iPercentage = iPercentage;
        }

        public void MakeProgressResponse(int iPercentage)
        {
            MakeProgressResponse(iPercentage, string.Empty);
        }

        public bool ResponseMade
        {
            get { return m_bResponseMade; }
        }

        public MethodResponseStatus LastResponse
        {
            get { return m_eLastStatus; }
        }

        public int Percentage
        {
            get { return m_iPercentage; }
        }

        public object Tag { get; set; }

        /// <summary>
        /// Of these four values, the copy constructor keeps only the progress group.
        /// </summary>
        internal int AutomaticMethodProgressGroup { get; set; }
        internal int AutomaticMethodProgressTimeout { get; set; }
        internal int AutomaticMethodProgressTimeoutBase { get; set; }
        public int AutomaticMethodProgressTimeoutCount { get; internal set; }

        public int GetPk()
        {
            return MethodCallPK;
        }

        /// <summary>
        /// Empty when the method has no property page.
        /// </summary>
        public string GetPPageURL(WELNETEC4Main pDB)
        {
            return Method.HasPPage ? Method.PPageURL : string.Empty;
        }

        /// <summary>
        /// Queries the context passed in, not the stored one, for the non-deleted parameter
        /// descriptions of this call's method.
        /// </summary>
        public IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB)
        {
            return pDB.MethodParamDescs.Where(desc => !desc.IsDeleted && desc.Method_fk == m_pData.MethodPK).ConvertList<MethodParamDesc, IParamDescObject>();
        }

        public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct
        {
            return PPageData<T>.Create(pDB, this);
        }

        public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue)
        {
            pDB.SpSetMethodCallParam(m_pData.MethodCallPK, iDescID, strValue);
        }

        public bool HasPPageData(WELNETEC4Main pDB)
        {
            return Method.HasPPageData(pDB);
        }

        /// <summary>
        /// Ignores pDB and returns the list given at construction.
        /// </summary>
        public IEnumerable<ParamData> GetParams(WELNETEC4Main pDB)
        {
            return m_pCachedParams;
        }

        public PPageReportLink ReportLink
        {
            get { return new PPageReportLink(this); }
        }
    }

    /// <summary>
    /// MethodID converts the method's stored ID into the enum M through GetEnum. The constructor
    /// goes through the base copy constructor, so response state carries over.
    /// </summary>
    public class MethodCallData<M> : MethodCallData
        where M : struct
    {
        public MethodCallData(MethodCallData pData) : base(pData) { }

        public M MethodID
        {
            get { return Method.MethodID.GetEnum<M>(); }
        }
    }
}
