/*
 * Adapts the untyped device base class to one device driver, whose node types, events, methods and
 * icons are the four enum type parameters; each enum member is translated to or from its database
 * row by its numeric value. A static launcher reads the command line and either prints driver
 * info, shows the about dialog, runs setup or starts a supervisor. The supervisor polls the
 * database every five seconds for the active devices on its server and keeps one instance of T,
 * with its own thread and database contexts, per root node. Setup code upserts icons first, then
 * node types, events, methods and their descriptors, since later registrations look up the earlier
 * rows and throw when one is missing. Incoming method calls are filtered, dispatched to the typed
 * handler or to the reserved-method handlers, and answered once.
 */
using WELNETEC.DataAccessLayer;
using WELNETEC.DataAccessLayer.DbHistory;
using WELNETEC.Devices.Reserved;
using WELNETEC.Support;
using WELNETEC.Support.DatabaseConnection;
using WELNETEC.Threading;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Transactions;

namespace WELNETEC.Devices
{
    /// <summary>
    /// The four enums must map one-to-one onto IDs stored in the database: CheckRegistration
    /// rejects duplicate numeric values, and the Get*Enum methods turn a stored ID back into an
    /// enum value by that number.
    /// </summary>
    public abstract class BaseDevice<NT, E, M, I> : BaseDevice
    where NT : struct, IComparable, IFormattable, IConvertible
    where E : struct, IComparable, IFormattable, IConvertible
    where M : struct, IComparable, IFormattable, IConvertible
    where I : struct, IComparable, IFormattable, IConvertible
    {
        #region Public LogAccess

        /// <summary>
        /// Each LogAccess overload resolves the typed event through GetEvent before the base call,
        /// so an event that was never registered throws here and nothing is logged. The overloads
        /// without a message pass null.
        /// </summary>
        protected void LogAccess(Node pNode, Card pCard, E eEvent, DateTime dtUtcDate)
        {
            var ev = GetEvent(eEvent);
            base.LogAccess(pNode, pCard, ev, dtUtcDate, null);
        }

        protected void LogAccess(Node pNode, Card pCard, E eEvent, DateTime dtUtcDate, string strMessage)
        {
            var ev = GetEvent(eEvent);
            base.LogAccess(pNode, pCard, ev, dtUtcDate, strMessage);
        }

        /// <summary>
        /// Same as the Card overloads, but for raw card bytes that could not be matched to a Card
        /// row.
        /// </summary>
        protected void LogAccess(Node pNode, byte[] arCardData, E eEvent, DateTime dtUtcDate)
        {
            var ev = GetEvent(eEvent);
            base.LogAccess(pNode, arCardData, ev, dtUtcDate, null);
        }

        protected void LogAccess(Node pNode, byte[] arCardData, E eEvent, DateTime dtUtcDate, string strMessage)
        {
            var ev = GetEvent(eEvent);
            base.LogAccess(pNode, arCardData, ev, dtUtcDate, strMessage);
        }

        #endregion

        #region Public Data Getters

        /// <summary>
        /// Defaults IncludeIsDeleted to true, so this overload goes through GetIconByID instead of
        /// the filtered query below.
        /// </summary>
        public Icon GetIcon(I eIconID)
        {
            return GetIcon(eIconID, true);
        }

        /// <summary>
        /// With IncludeIsDeleted true the lookup is left to GetIconByID. With false the query keeps
        /// only rows that are not deleted and belong to this device type with the same icon ID.
        /// Either way a missing icon throws instead of returning null, so callers never check for
        /// null.
        /// </summary>
        public Icon GetIcon(I eIconID, bool IncludeIsDeleted)
        {
            Icon pIcon = null;

            if (IncludeIsDeleted)
            {
                pIcon = MainDB.Icons.GetIconByID(DeviceTypeObject, eIconID.GetEnumValue());
            }
            else
            {
                pIcon = MainDB.Icons
                    .Where(x => !x.IsDeleted && x.DeviceType_fk == DeviceTypeObject.Pk && x.IconID == eIconID.GetEnumValue())
                    .FirstOrDefault();
            }

            if (pIcon == null) throw new Exception(String.Format("Icon {0} not registered!", eIconID));
            return pIcon;
        }

        public I GetIconEnum(Icon pIcon)
        {
            return pIcon.IconID.GetEnum<I>();
        }

        /// <summary>
        /// Looks the node type up by the enum's numeric value within this device type and throws
        /// when it is missing, so every caller can rely on a non-null result.
        /// </summary>
        public NodeType GetNodeType(NT eNodeTypeID)
        {
            var pNodeType = MainDB.NodeTypes.GetNodeTypeByID(DeviceTypeObject, eNodeTypeID.GetEnumValue());
            if (pNodeType == null) throw new Exception(String.Format("NodeType {0} not registered!", eNodeTypeID));
            return pNodeType;
        }

        /// <summary>
        /// Int32 variant for IDs that come from outside the NT enum, such as
        /// RegisterManualType(Int32, Int32) and RegisterNodeTypeParamDesc(Int32, ...).
        /// </summary>
        public NodeType GetNodeType(Int32 nodeTypeID)
        {
            var pNodeType = MainDB.NodeTypes.GetNodeTypeByID(DeviceTypeObject, nodeTypeID);
            if (pNodeType == null) throw new Exception(String.Format("NodeType {0} not registered!", nodeTypeID));
            return pNodeType;
        }

        /// <summary>
        /// The double cast unboxes the stored ID straight to NT; it succeeds only when the boxed
        /// value's type matches the underlying type of NT, otherwise it throws
        /// InvalidCastException.
        /// </summary>
        public NT GetNodeTypeEnum(NodeType pNodeType)
        {
            return (NT)(object)pNodeType.NodeTypeID;
        }

        /// <summary>
        /// Resolves the node type first, so an unregistered NT throws in GetNodeType before the
        /// descriptor lookup is attempted.
        /// </summary>
        public NodeTypeParamDesc GetNodeTypeParamDesc(NT eNodeTypeID, Enum eDescID)
        {
            return GetNodeTypeParamDesc(GetNodeType(eNodeTypeID), eDescID);
        }

        /// <summary>
        /// Converts the enum to its numeric value and goes through the Int32 lookup below, so both
        /// overloads share the same not-registered check.
        /// </summary>
        public Event GetEvent(E eEventID)
        {
            return GetEvent(eEventID.GetEnumValue());
        }

        /// <summary>
        /// Get Event by event ID
        /// </summary>
        public Event GetEvent(Int32 eEventID)
        {
            // Events are scoped to DeviceTypeObject, so two drivers may reuse the same numeric
            // event ID without clashing.
            var pEvent = MainDB.Events.GetEventByID(DeviceTypeObject, eEventID);
            if (pEvent == null) throw new Exception(String.Format("Event {0} not registered!", eEventID));
            return pEvent;
        }

        public E GetEventEnum(Event pEvent)
        {
            return pEvent.EventID.GetEnum<E>();
        }

        /// <summary>
        /// Get method by method ID
        /// </summary>
        public Method GetMethod(M eMethodID)
        {
            var pMethod = MainDB.Methods.GetMethodByID(DeviceTypeObject, eMethodID.GetEnumValue());
            if (pMethod == null) throw new Exception(String.Format("Method {0} not registered!", eMethodID));
            return pMethod;
        }

        /// <summary>
        /// Reverse of GetMethod: the stored MethodID becomes an M by its number.
        /// </summary>
        public M GetMethodEnum(Method pMethod)
        {
            return pMethod.MethodID.GetEnum<M>();
        }

        #endregion

        #region Public Helpers

        /// <summary>
        /// Find root node (or one of its children) using page data
        /// </summary>
        public Node FindNodeByPPageData(Node pParent, Boolean bRecursive, Enum eDescID, Int32 iValue, params NT[] NodeTypes)
        {
            String strValue = iValue.ToString();
            return FindNodeByPPageData(pParent, bRecursive, eDescID, strValue, NodeTypes);
        }

        /// <summary>
        /// Boolean.ToString gives "True" or "False", so stored page data must use that exact casing
        /// for a match.
        /// </summary>
        public Node FindNodeByPPageData(Node pParent, Boolean bRecursive, Enum eDescID, Boolean bValue, params NT[] NodeTypes)
        {
            String strValue = bValue.ToString();
            return FindNodeByPPageData(pParent, bRecursive, eDescID, strValue, NodeTypes);
        }

        /// <summary>
        /// Enum values are matched by their number, not their name: a member with value 3 is
        /// searched for as "3".
        /// </summary>
        public Node FindNodeByPPageData(Node pParent, Boolean bRecursive, Enum eDescID, Enum eValue, params NT[] NodeTypes)
        {
            String strValue = eValue.GetEnumValue().ToString();
            return FindNodeByPPageData(pParent, bRecursive, eDescID, strValue, NodeTypes);
        }

        /// <summary>
        /// Find root node (or one of its children) using page data
        /// </summary>
        public Node FindNodeByPPageData(Node pParent, Boolean bRecursive, Enum eDescID, String strValue, params NT[] NodeTypes)
        {
            if (NodeTypes == null || NodeTypes.Length == 0)
            {
                return FindAnyNodeByPPageData(pParent, bRecursive, eDescID, strValue);
            }

            return FindNodesByPPageData(pParent, bRecursive, eDescID, strValue, NodeTypes).FirstOrDefault();
        }

        /// <summary>
        /// These FindNodesByPPageData overloads convert the value to a string exactly as the
        /// FindNodeByPPageData overloads do and pass it to the string version.
        /// </summary>
        public IQueryable<Node> FindNodesByPPageData(Node pParent, Boolean bRecursive, Enum eDescID, Int32 iValue, params NT[] NodeTypes)
        {
            String strValue = iValue.ToString();
            return FindNodesByPPageData(pParent, bRecursive, eDescID, strValue, NodeTypes);
        }

        public IQueryable<Node> FindNodesByPPageData(Node pParent, Boolean bRecursive, Enum eDescID, Boolean bValue, params NT[] NodeTypes)
        {
            String strValue = bValue.ToString();
            return FindNodesByPPageData(pParent, bRecursive, eDescID, strValue, NodeTypes);
        }

        public IQueryable<Node> FindNodesByPPageData(Node pParent, Boolean bRecursive, Enum eDescID, Enum eValue, params NT[] NodeTypes)
        {
            String strValue = eValue.GetEnumValue().ToString();
            return FindNodesByPPageData(pParent, bRecursive, eDescID, strValue, NodeTypes);
        }

        /// <summary>
        /// Each listed node type is turned into that type's descriptor for eDescID, so the same
        /// descriptor enum may resolve to a different row per node type. NodeTypes must not be null
        /// here, because the foreach dereferences it; unlike the single-node overload, an empty or
        /// null list is not redirected to an any-type search. Deleted nodes are filtered out of the
        /// query that is returned.
        /// </summary>
        public IQueryable<Node> FindNodesByPPageData(Node pParent, Boolean bRecursive, Enum eDescID, String strValue, params NT[] NodeTypes)
        {
            var ntpds = new List<NodeTypeParamDesc>();

            foreach (NT nt in NodeTypes)
            {
                var pNodeType = GetNodeType(nt);
                var ntpd = GetNodeTypeParamDesc(pNodeType, eDescID);
                ntpds.Add(ntpd);
            }

            return MainDB.Nodes
                .FindNodesByPPageData(pParent, bRecursive, strValue, ntpds.ToArray())
                .Where(n => !n.IsDeleted);
        }

        /// <summary>
        /// Passes the resolved NodeType to the node helper, so an unregistered NT throws before any
        /// search runs.
        /// </summary>
        public Node FindParentNode(Node pChild, NT eNodeTypeID)
        {
            return MainDB.Nodes.FindParentNode(pChild, GetNodeType(eNodeTypeID));
        }

        /// <summary>
        /// Every listed type is resolved first; one unregistered type throws and no query is
        /// returned. The query itself is built by MainDB.Nodes.FindNodesByTypes and is returned
        /// without a deleted filter.
        /// </summary>
        public IQueryable<Node> FindChildrenByTypes(Node pParent, Boolean bRecursive, params NT[] NodeTypes)
        {
            var pNodeTypes = new List<NodeType>();

            foreach (NT nt in NodeTypes)
            {
                var pNodeType = GetNodeType(nt);
                pNodeTypes.Add(pNodeType);
            }

            return MainDB.Nodes.FindNodesByTypes(pParent, bRecursive, pNodeTypes.ToArray());
        }

        #endregion

        #region Set Event Status

        /// <summary>
        /// Set an event status of a specific Node. Explicit Event and EventValue which are given as enum datatype
        /// </summary>
        /// <returns>False if event is blocked and will not change.</returns>
        public Boolean SetEventStatus(EventStatusParams<E> EventStatusParams)
        {
            return SetEventStatus(new EventStatusParams(GetEvent(EventStatusParams.EEventId),
                                                        EventStatusParams.PNode,
                                                        EventStatusParams.IStatus,
                                                        EventStatusParams.BTestMode,
                                                        EventStatusParams.StrMessage,
                                                        EventStatusParams.DtEventTime,
                                                        EventStatusParams.BForce,
                                                        EventStatusParams.BResend,
                                                        EventStatusParams.BBlocked,
                                                        EventStatusParams.StrCookie,
                                                        EventStatusParams.ActionSubscriber)
            {
                MethodCall = EventStatusParams.MethodCall
            });
        }

        /// <summary>
        /// Typed wrapper that resolves the event row before calling the base version.
        /// </summary>
        protected void SetEventVisibility(E eEventID, Node pNode, Boolean bVisible)
        {
            base.SetEventVisibility(GetEvent(eEventID), pNode, bVisible);
        }

        #endregion

        /// <summary>
        /// Default for reserved methods that HandleBaseGlobalMethod did not take: it reports
        /// Handled, so such calls are answered as handled unless a driver overrides this.
        /// </summary>
        protected virtual MethodResponseStatus HandleGlobalMethodCall(MethodCallData<ReservedMethod> pData, NT eNodeTypeID)
        {
            return MethodResponseStatus.Handled;
        }

        /// <summary>
        /// The method-call handler is attached before the base start runs, so the handler is
        /// already in place by the time base.OnStartThread is entered.
        /// </summary>
        protected override void OnStartThread()
        {
            MainDB.MethodCallTools.OnMethodCall += HandleMethodCallEvent;

            base.OnStartThread();
        }

        /// <summary>
        /// ShouldSync acts as the gate; when it returns false the typed HandleSync is not called at
        /// all.
        /// </summary>
        internal override void HandleSync(Node pParentNode)
        {
            if (ShouldSync(pParentNode)) HandleSync(pParentNode, GetNodeTypeEnum(pParentNode.NodeType));
        }

        /// <summary>
        /// The default ends the sync at once with both flags set; drivers that sync real data
        /// override this.
        /// </summary>
        protected virtual void HandleSync(Node pParentNode, NT eNodeTypeID)
        {
            EndSync(pParentNode, true, true);
        }

        /// <summary>
        /// Both internal overrides convert the node's type to NT and forward to the typed virtual,
        /// so drivers only see their own enum.
        /// </summary>
        internal override bool ShouldSync(Node pParentNode)
        {
            return ShouldSync(pParentNode, GetNodeTypeEnum(pParentNode.NodeType));
        }

        /// <summary>
        /// Default allows every node to sync.
        /// </summary>
        protected virtual bool ShouldSync(Node pParentNode, NT eNodeTypeID)
        {
            return true;
        }

        /// <summary>
        /// The Handle* overrides below each convert the node's NodeType to NT and call the matching
        /// abstract method, passing through any other arguments unchanged.
        /// </summary>
        internal override void HandleOnNodeConfigAction(Node pNode, List<Int32> pChangedDescIDs)
        {
            OnNodeConfigAction(pNode, pChangedDescIDs, GetNodeTypeEnum(pNode.NodeType));
        }

        internal override void HandleOnInitNode(Node pNode, Boolean bGenerating)
        {
            OnInitNode(pNode, GetNodeTypeEnum(pNode.NodeType), bGenerating);
        }

        internal override ChildNodeRunMode HandleOnStartNode(Node pNode)
        {
            return OnStartNode(pNode, GetNodeTypeEnum(pNode.NodeType));
        }

        internal override ChildNodeRunMode HandleOnStopNode(Node pNode)
        {
            return OnStopNode(pNode, GetNodeTypeEnum(pNode.NodeType));
        }

        /// <summary>
        /// Runs for each method call raised by MainDB.MethodCallTools. Each path leaves the call
        /// with at most one response: early exits and exceptions answer immediately, otherwise the
        /// status returned by the handler is turned into a response at the end. eResponse starts as
        /// Handled, so a reserved method taken by HandleBaseGlobalMethod is answered as handled.
        /// </summary>
        protected void HandleMethodCallEvent(MethodCallData pMethodCallData)
        {
            var eResponse = MethodResponseStatus.Handled;
            // The subscriber is pinged before any filtering, so even calls that end up cancelled
            // refresh it.
            MainDB.SubscriberTools.PingSubscriber(SubscriberObject, false);

            try
            {
                DebugLog(string.Format("Received method call {0} on '{1}' --> '{2}'", pMethodCallData.MethodCallPK, pMethodCallData.Node.Name, pMethodCallData.Method.Name), DebugLevel.Debug);

                // Calls on deleted nodes are cancelled and never reach the driver.
                if (pMethodCallData.Node.IsDeleted)
                {
                    DebugLog(string.Format("Node '{0}' is deleted, ignoring method call '{1}'", pMethodCallData.Node.Name, pMethodCallData.Method.Name), DebugLevel.Warning);
                    pMethodCallData.MakeCanceledResponse(false);
                    return;
                }

                // A call is hidden when this node has a term that is hidden, has no expression and
                // is not deleted, and whose event is the control event of a non-deleted node-type
                // method linking this method to the node's type. Such calls are cancelled below
                // without running.
                var isHidden = (from t in MainDB.Terms
                                join ntm in MainDB.NodeTypeMethods on t.Event equals ntm.ControlEvent
                                where t.Node == pMethodCallData.Node &&
                                      ntm.Method == pMethodCallData.Method &&
                                      ntm.NodeType ==
                                      pMethodCallData.Node.NodeType &&
                                      t.Hidden &&
                                      t.Expression == null &&
                                      !t.IsDeleted &&
                                      !ntm.IsDeleted
                                select t.Pk
                ).Any();

                if (isHidden)
                {
                    DebugLog(string.Format("Canceling hidden method '{0}' on node '{1}'.", pMethodCallData.Method.Name, pMethodCallData.Node.Name), DebugLevel.Warning);
                    pMethodCallData.MakeCanceledResponse(false);
                    return;
                }

                // The operator is stored only after both cancellation checks, so deleted-node and
                // hidden calls leave no operator record.
                MethodEventOperatorHandler.StoreMethodOperator(pMethodCallData.MethodCall);

                // Methods owned by this device type go to the typed handler; any other method is
                // treated as a reserved method.
                if (pMethodCallData.Method.DeviceType == DeviceTypeObject)
                {
                    // pMethodCallData is replaced by the typed wrapper, so the catch block and the
                    // response code below both act on the wrapper the handler saw.
                    pMethodCallData = new MethodCallData<M>(pMethodCallData);
                    eResponse = HandleMethodCall((MethodCallData<M>)pMethodCallData, GetNodeTypeEnum(pMethodCallData.Node.NodeType));
                }
                else
                {
                    pMethodCallData = new MethodCallData<ReservedMethod>(pMethodCallData);
                    // The base class gets the first chance at reserved methods;
                    // HandleGlobalMethodCall runs only when it returns false.
                    if (HandleBaseGlobalMethod((MethodCallData<ReservedMethod>)pMethodCallData) == false)
                    {
                        eResponse = HandleGlobalMethodCall((MethodCallData<ReservedMethod>)pMethodCallData, GetNodeTypeEnum(pMethodCallData.Node.NodeType));
                    }
                }
            }
            catch (Exception e)
            {
                pMethodCallData.MakeCanceledResponse(e.Message, false);
                DebugLog(String.Format("Method call error: {0}", e.Message), DebugLevel.Error);
                return;
            }

            // A handler that already answered, for example with a progress or custom response,
            // keeps that answer; the returned status is then ignored.
            if (pMethodCallData.ResponseMade)
                return;

            switch (eResponse)
            {
                // InProgress reports progress 0, leaving the call open for the driver to complete
                // later.
                case MethodResponseStatus.InProgress:
                    pMethodCallData.MakeProgressResponse(0);
                    break;
                case MethodResponseStatus.Handled:
                    pMethodCallData.MakeHandledResponse(false);
                    break;
                case MethodResponseStatus.Canceled:
                    pMethodCallData.MakeCanceledResponse(false);
                    break;
                // HandledWithRecall is answered as handled with the flag true, and
                // CanceledWithRecall as cancelled with the flag true. Only these two statuses set the flag.
                case MethodResponseStatus.HandledWithRecall:
                    pMethodCallData.MakeHandledResponse(true);
                    break;
                case MethodResponseStatus.CanceledWithRecall:
                    pMethodCallData.MakeCanceledResponse(true);
                    break;

                // Any other status makes no response here.
                default:
                    break;
            }

        }

        /// <summary>
        /// Called only for methods whose DeviceType is this driver's; the returned status becomes
        /// the response unless the handler already made one.
        /// </summary>
        protected abstract MethodResponseStatus HandleMethodCall(MethodCallData<M> pData, NT eNodeTypeID);

        /// <summary>
        /// Receives the node and the IDs of the descriptors that changed, plus the node's type as
        /// NT.
        /// </summary>
        protected abstract void OnNodeConfigAction(Node pNode, List<Int32> pChangedDescIDs, NT eNodeTypeID);

        /// <summary>
        /// bGenerating is passed through unchanged from HandleOnInitNode.
        /// </summary>
        protected abstract void OnInitNode(Node pNode, NT eNodeTypeID, Boolean bGenerating);

        /// <summary>
        /// The returned ChildNodeRunMode is handed back to the base class from HandleOnStartNode.
        /// </summary>
        protected abstract ChildNodeRunMode OnStartNode(Node pNode, NT eNodeTypeID);

        /// <summary>
        /// Like OnStartNode, the ChildNodeRunMode returned here goes back through HandleOnStopNode.
        /// </summary>
        protected abstract ChildNodeRunMode OnStopNode(Node pNode, NT eNodeTypeID);

        /// <summary>
        /// Converts both the parent's type and the requested child type to NT before asking the
        /// driver.
        /// </summary>
        internal override string HandleGetNodeCreateAnswer(Node pParentNode, NodeType pChildNodeType)
        {
            return GetNodeCreateAnswer(pParentNode, GetNodeTypeEnum(pParentNode.NodeType), GetNodeTypeEnum(pChildNodeType));
        }

        /// <summary>
        /// The default returns an empty string for every parent and child type pair.
        /// </summary>
        protected virtual string GetNodeCreateAnswer(Node pParentNode, NT eParentNodeTypeID, NT eChildNodeTypeID)
        {
            return String.Empty;
        }

        #region System

        /// <summary>
        /// Shorthand that launches with DeviceTypeClass.Normal.
        /// </summary>
        public static Int32 LaunchDeviceHandler<T>(Guid TypeId, String[] args) where T : BaseDevice<NT, E, M, I>, new()
        {
            return LaunchDeviceHandler<T>(TypeId, args, DeviceTypeClass.Normal);
        }

        /// <summary>
        /// Entry point for the driver process. Exit code 0 covers driver info, a closed or refused
        /// about dialog, setup and a normal supervisor end; any exception writes to stderr, is
        /// logged and gives 9. Example: "--ServerPK=abc" makes Convert.ToInt32 throw
        /// FormatException, so the process returns 9 without starting a supervisor.
        /// </summary>
        public static Int32 LaunchDeviceHandler<T>(Guid TypeId, String[] args, DeviceTypeClass eTypeClass) where T : BaseDevice<NT, E, M, I>, new()
        {
            // The raw arguments are stored in the static field before any of the argument checks
            // below run.
            s_arCommandLineArgs = args;

            try
            {
                //set culture
                var pCulture = Thread.CurrentThread.CurrentCulture;
                // An unknown culture name makes GetCultureInfo throw, which ends in exit code 9;
                // when the option is absent, the current culture stays in pCulture.
                if (ContainsCommandLineArgument("--language="))
                {
                    pCulture = CultureInfo.GetCultureInfo(GetCommandLineArgumentValue("--language="));
                    Thread.CurrentThread.CurrentUICulture = pCulture;
                    Thread.CurrentThread.CurrentCulture = pCulture;
                }

                // Prints "TypeId|name|version" and exits before any database work; a fresh T is
                // built only to read its type name.
                if (ContainsCommandLineArgument("--driverinfo"))
                {
                    var driver = new T();
                    Console.Write($"{TypeId}|{driver.GetDeviceTypeName()}|{GetDeviceTypeVersion()}");
                    return 0;
                }

                //figure out server
                var iServerPK = 0;
                // iServerPK stays 0 when the option is absent, and the supervisor loop below runs
                // only for a non-zero value, so setup-only runs pass no server.
                if (ContainsCommandLineArgument("--ServerPK="))
                {
                    iServerPK = Convert.ToInt32(GetCommandLineArgumentValue("--ServerPK="));
                }
                var bLogSql = ContainsCommandLineArgument("--debugsql");

                //build connection string
                var connectionInfo = DatabaseConnection.GetServerConnection();
                // --MainDB= and --LogDB= replace the connection strings taken from the server
                // connection, and the result is stored in WELNETEC4Main.ConnectionInfo before any
                // context is created.
                if (ContainsCommandLineArgument("--MainDB="))
                {
                    connectionInfo.SetCustomMainConnectionString(GetCommandLineArgumentValue("--MainDB="));
                }
                if (ContainsCommandLineArgument("--LogDB="))
                {
                    connectionInfo.SetCustomLogConnectionString(GetCommandLineArgumentValue("--LogDB="));
                }

                WELNETEC4Main.ConnectionInfo = new ServerDBConnectionInfo(connectionInfo);

                //cmdline args
                var iParentProcessID = -1;
                // -1 means no parent process is watched; RunSupervisor only looks the process up
                // when the ID differs from -1.
                if (ContainsCommandLineArgument("--ParentProcess="))
                {
                    iParentProcessID = Convert.ToInt32(GetCommandLineArgumentValue("--ParentProcess="));
                }
                // Runs with no arguments at all, or with --about, show the dialog instead of going
                // straight to setup or supervision.
                if (ContainsCommandLineArgument("--about") || args.Length < 1)
                {
                    //GUI
                    using (var dlg = new AboutDevice())
                    {
                        // The dialog's setup action builds a maintenance supervisor in the chosen
                        // language and runs SetupBaseDevice with false and true, the same
                        // arguments that "--setup --force" without "--sprocsonly" would pass.
                        dlg.OnSetup += (lang) =>
                        {
                            var supervisor = CreateSupervisor<T>(TypeId, eTypeClass, new CultureInfo(lang), bLogSql, true);
                            supervisor.SetupBaseDevice(false, true);
                        };

                        // The process goes on past the dialog only when the dialog returns OK and
                        // the running version is a development version; it then takes server, SQL
                        // logging and language from the dialog. Every other outcome exits with 0.
                        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                            Solrovia.Unison.Common.Versioning.UnisonVersion.Current.IsDevelopmentVersion)
                        {
                            iServerPK = dlg.ServerPK;
                            bLogSql = dlg.LogSql;
                            pCulture = CultureInfo.GetCultureInfo(dlg.Language);
                        }
                        else
                        {
                            return 0;
                        };
                    }
                }

                // --setup creates the supervisor with maintenance set to true; without it,
                // maintenance is false.
                var bSetupOnly = ContainsCommandLineArgument("--setup");

                var supervisor_ = CreateSupervisor<T>(TypeId, eTypeClass, pCulture, bLogSql, bSetupOnly);
                supervisor_.DebugLog($"Launching Supervisor for {supervisor_.GetDeviceTypeName()} v{GetDeviceTypeVersion()} ({GetCommandLineString()})", DebugLevel.Debug);

                // Setup and supervision are not exclusive: "--setup --ServerPK=5" first sets up,
                // then runs the supervisor for server 5.
                if (bSetupOnly == true)
                {
                    supervisor_.SetupBaseDevice(ContainsCommandLineArgument("--sprocsonly"), ContainsCommandLineArgument("--force"));
                }

                //RUN
                if (iServerPK != 0)
                {
                    supervisor_.RunSupervisor<T>(iServerPK, connectionInfo, ContainsCommandLineArgument("--singlethreaded"), bLogSql, iParentProcessID, pCulture);
                }

                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.ToString());
                // Thread.CurrentThread.Name names the supervisor here, so it can be null when no
                // thread name was set.
                UnisonLog.DriverSupervisor(Thread.CurrentThread.Name).LogUnhandledException(e, "Supervisor terminated by unhandled exception.", memberName: "LaunchDeviceHandler");
                return 9;
            }
        }

        /// <summary>
        /// Sets only the UI culture of the calling thread; CurrentCulture is changed by the
        /// --language option and not here.
        /// </summary>
        private static T CreateSupervisor<T>(Guid TypeId, DeviceTypeClass eTypeClass, CultureInfo pCulture, bool bLogSql, bool bMaintenance) where T : BaseDevice<NT, E, M, I>, new()
        {
            Thread.CurrentThread.CurrentUICulture = pCulture;

            T pSupervisor = new T();
            ConfigureSupervisor(pSupervisor, TypeId, eTypeClass, pCulture, bLogSql, bMaintenance);

            return pSupervisor;
        }

        /// <summary>
        /// Binds the supervisor to its device type, names its thread and gives it new main and log
        /// contexts. Both contexts report unhandled exceptions to the supervisor's logger and are
        /// tested when created, so a bad connection fails here, inside LaunchDeviceHandler's try.
        /// </summary>
        protected static void ConfigureSupervisor(BaseDevice<NT, E, M, I> pSupervisor, Guid TypeId, DeviceTypeClass eTypeClass, CultureInfo pCulture, bool bLogSql, bool bMaintenance)
        {
            //detalch devicehandler from devicetype
            pSupervisor.DeviceTypeID = TypeId;
            pSupervisor.DeviceTypeClass = eTypeClass;

            //set name for thread
            var tn = pSupervisor.GetDeviceTypeName() ?? "";
            pSupervisor.Thread.Name = tn;

            // The calling thread is renamed only when it has no name yet; older .NET runtimes
            // throw InvalidOperationException when a thread's name is set a second time.
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = tn;
            }

            //register application domain

            string strApplicationName = String.Format("{0} (Supervisor)", AppDomain.CurrentDomain.FriendlyName);

            //setup main database
            WELNETEC4Main pMainContext = WELNETEC4Main.NewMainContext(String.Empty, strApplicationName, bMaintenance);
            pMainContext.OnUnhandledException += pSupervisor.LogUnhandledException;
            // With --debugsql the main context gets the type name as its debug log tag; the log
            // context is not given one.
            if (bLogSql)
            {
                pMainContext.DebugLog = pSupervisor.GetDeviceTypeName();
            }
            pMainContext.TestConnection();
            pSupervisor.MainDB = pMainContext;

            //setup log database
            WELNETEC4Main pLogContext = WELNETEC4Main.NewLogContext(String.Empty, strApplicationName, bMaintenance);
            pLogContext.OnUnhandledException += pSupervisor.LogUnhandledException;
            pLogContext.TestConnection(false);
            pSupervisor.LogDB = pLogContext;
        }

        #endregion

        #region Setup

        /// <summary>
        /// Checks each of the four enums in the same way: a repeated numeric value throws, while a
        /// member with no non-deleted row only logs a warning. It then warns about events and
        /// methods not linked to any node type, and about icons used by no node type, event or
        /// method. Enum.GetValues lists aliases separately, so enum { A = 1, B = 1 } yields 1 twice
        /// and the second entry throws.
        /// </summary>
        protected override void CheckRegistration()
        {
            DebugLog("Verifying Device Registration...", DebugLevel.Debug);

            var pNodeTypeVal = new List<NT>();
            foreach (NT eVal in Enum.GetValues(typeof(NT)))
            {
                if (pNodeTypeVal.Contains(eVal) == true)
                {
                    // Convert.ChangeType shows the numeric value beside the name, so the clashing
                    // number can be seen in the message.
                    throw new Exception(String.Format("Duplicate values in NodeType enum: <{0}={1}>", eVal, Convert.ChangeType(eVal, typeof(Int32))));
                }
                pNodeTypeVal.Add(eVal);

                //check node types
                if (DeviceTypeObject.NodeTypes.Where(nt => nt.NodeTypeID == eVal.GetEnumValue()).NotDeleted().Any() == false)
                {
                    DebugLog(String.Format("NodeType <{0}> was not registered!", eVal), DebugLevel.Warning);
                }
            }

            var pEventVal = new List<E>();
            foreach (E eVal in Enum.GetValues(typeof(E)))
            {
                if (pEventVal.Contains(eVal) == true)
                {
                    throw new Exception(String.Format("Duplicate values in Event enum: <{0}={1}>", eVal, Convert.ChangeType(eVal, typeof(Int32))));
                }
                pEventVal.Add(eVal);

                //check Events
                if (DeviceTypeObject.Events.Where(e => e.EventID == eVal.GetEnumValue()).NotDeleted().Any() == false)
                {
                    DebugLog(String.Format("Event <{0}> was not registered!", eVal), DebugLevel.Warning);
                }
            }

            var pMethodVal = new List<M>();
            foreach (M eVal in Enum.GetValues(typeof(M)))
            {
                if (pMethodVal.Contains(eVal) == true)
                {
                    throw new Exception(String.Format("Duplicate values in Method enum: <{0}={1}>", eVal, Convert.ChangeType(eVal, typeof(Int32))));
                }
                pMethodVal.Add(eVal);

                //check methodss
                if (DeviceTypeObject.Methods.Where(m => m.MethodID == eVal.GetEnumValue()).NotDeleted().Any() == false)
                {
                    DebugLog(String.Format("Method <{0}> was not registered!", eVal), DebugLevel.Warning);
                }
            }

            var pIconVal = new List<I>();
            foreach (I eVal in Enum.GetValues(typeof(I)))
            {
                if (pIconVal.Contains(eVal) == true)
                {
                    throw new Exception(String.Format("Duplicate values in Icon enum: <{0}={1}>", eVal, Convert.ChangeType(eVal, typeof(Int32))));
                }
                pIconVal.Add(eVal);

                //check icons
                if (DeviceTypeObject.Icons.Where(i => i.IconID == eVal.GetEnumValue()).NotDeleted().Any() == false)
                {
                    DebugLog(String.Format("Icon <{0}> was not registered!", eVal), DebugLevel.Warning);
                }
            }

            //check registration
            foreach (var pEvent in DeviceTypeObject.Events.NotDeleted())
            {
                if (pEvent.NodeTypeEvents.NotDeleted().Any() == false)
                {
                    // The ID is unboxed to E only for display; the same underlying-type rule as
                    // GetNodeTypeEnum applies.
                    DebugLog(String.Format("Event <{0}> ('{1}') is never used!", (E)(object)pEvent.EventID, pEvent.Name), DebugLevel.Warning);
                }
            }

            foreach (var pMethod in DeviceTypeObject.Methods.NotDeleted())
            {
                if (pMethod.NodeTypeMethods.NotDeleted().Any() == false)
                {
                    DebugLog(String.Format("Method <{0}> ('{1}') is never used!", (M)(object)pMethod.MethodID, pMethod.Name), DebugLevel.Warning);
                }
            }

            foreach (var pIcon in DeviceTypeObject.Icons.NotDeleted())
            {
                // An icon counts as used when it is attached to at least one non-deleted node
                // type, event or method.
                if (pIcon.NodeTypes.NotDeleted().Any() == false &&
                    pIcon.Events.NotDeleted().Any() == false &&
                    pIcon.Methods.NotDeleted().Any() == false)
                {
                    var eVal = (I)(object)pIcon.IconID;
                    DebugLog(String.Format("Icon <{0}> is never used!", eVal), DebugLevel.Warning);
                }
            }
        }

        #region Register Icon

        /// <summary>
        /// Upserts the icon for this device type and ID: a non-deleted row is reused and its image
        /// replaced, otherwise a new row is inserted. Icons must be registered before node types,
        /// events and methods that name them, since those call GetIcon, which throws for missing
        /// icons.
        /// </summary>
        public Icon RegisterIcon(I eIconID, System.Drawing.Bitmap pIcon)
        {
            try
            {
                var Icon = MainDB.Icons.NotDeleted().Where(x => x.DeviceType.Pk == DeviceTypeObject.Pk && x.IconID == eIconID.GetEnumValue()).FirstOrDefault();

                if (Icon == null)
                {
                    Icon = new Icon();
                    Icon.DeviceType = DeviceTypeObject;
                    Icon.IconID = eIconID.GetEnumValue();
                    MainDB.Icons.InsertOnSubmit(Icon);
                }

                Icon.IconData = SerializationTools.SerializeImage(pIcon, null);

                MainDB.SubmitChanges();

                // The row is removed from m_pOldRegIcons only after SubmitChanges succeeded, so a
                // failed save leaves that collection unchanged.
                m_pOldRegIcons.Remove(Icon);

                return Icon;
            }
            catch (Exception err)
            {
                throw new Exception(String.Format("[ RegisterIcon - IconId: {0} ]\n---------------------------------------------------\n{1}", eIconID.ToString(), err.Message));
            }
        }

        #endregion

        #region Register NodeType

        /// <summary>
        /// The NT enum is reduced to its number and handled by the Int32 overload.
        /// </summary>
        protected NodeType RegisterNodeType(NT eNodeTypeID, String strName, NodeTypeFlags eFlags, String strPPageURL, I eIconID,
                                            NodeTypeCategory eCategory, String strDesignerGroup)
        {
            var nodeTypeID = eNodeTypeID.GetEnumValue();

            return RegisterNodeType(nodeTypeID, strName, eFlags, strPPageURL, eIconID, eCategory, strDesignerGroup);
        }

        /// <summary>
        /// Upserts the node type: an existing row, looked up by device type and ID, gets every
        /// field overwritten, so a changed name, flags or icon replaces the stored one on each
        /// setup run.
        /// </summary>
        protected NodeType RegisterNodeType(int nodeTypeId, String strName, NodeTypeFlags eFlags, String strPPageURL, I eIconID,
                                            NodeTypeCategory eCategory, String strDesignerGroup)
        {
            var pNodeType = MainDB.NodeTypes.GetNodeTypeByID(DeviceTypeObject, nodeTypeId);

            if (pNodeType == null)
            {
                pNodeType = new NodeType();
                MainDB.NodeTypes.InsertOnSubmit(pNodeType);
            }

            pNodeType.Category = eCategory;
            pNodeType.DeviceType = DeviceTypeObject;
            pNodeType.Name = strName;
            pNodeType.NodeTypeID = nodeTypeId;
            pNodeType.TypeFlags = eFlags;
            pNodeType.PPageURL = strPPageURL;
            // GetIcon throws when the icon is not registered, so RegisterIcon must run first.
            pNodeType.Icon = GetIcon(eIconID);
            pNodeType.DesignerGroup = strDesignerGroup;

            MainDB.SubmitChanges();

            // As for the other registrations, m_pOldRegNodeTypes is updated only once the save has
            // succeeded.
            m_pOldRegNodeTypes.Remove(pNodeType);

            return pNodeType;
        }

        /// <summary>
        /// The designer group defaults to the category's name, e.g. NodeTypeCategory.Driver becomes
        /// "Driver".
        /// </summary>
        protected NodeType RegisterNodeType(NT eNodeTypeID, String strName, NodeTypeFlags eFlags, String strPPageURL, I eIconID, NodeTypeCategory eCategory)
        {
            return RegisterNodeType(eNodeTypeID, strName, eFlags, strPPageURL, eIconID, eCategory, eCategory.ToString());
        }

        /// <summary>
        /// Public shorthand for driver node types, with the group derived from Driver as above.
        /// </summary>
        public NodeType RegisterNodeType(NT eNodeTypeID, String strName, NodeTypeFlags eFlags, String strPPageURL, I eIconID)
        {
            return RegisterNodeType(eNodeTypeID, strName, eFlags, strPPageURL, eIconID, NodeTypeCategory.Driver);
        }

        #endregion

        #region Register NodeTypeParamDesc

        /// <summary>
        /// The descriptor's ID is the enum's number and its name is the enum member's name: a
        /// member Port = 5 is stored with DescID 5 and Name "Port".
        /// </summary>
        internal NodeTypeParamDesc RegisterNodeTypeParamDesc(NT eNodeTypeID, Enum eDescID, ParamDescType eType, String strDefaultValue)
        {
            var nodeTypeid = eNodeTypeID.GetEnumValue();
            var descId = eDescID.GetEnumValue();
            var name = eDescID.ToString();

            return RegisterNodeTypeParamDesc(nodeTypeid, descId, name, eType, strDefaultValue);
        }

        /// <summary>
        /// Requires the node type to be registered already, since GetNodeType throws otherwise. An
        /// existing descriptor with the same ID is updated in place, including its type and default
        /// value.
        /// </summary>
        protected NodeTypeParamDesc RegisterNodeTypeParamDesc(Int32 nodeTypeID, Int32 descID, String descName, ParamDescType eType, String strDefaultValue)
        {
            var pNodeType = GetNodeType(nodeTypeID);
            var pDesc = MainDB.NodeTypeParamDescs.GetNodeTypeParamDescByID(pNodeType, descID, false);

            if (pDesc == null)
            {
                pDesc = new NodeTypeParamDesc();
                MainDB.NodeTypeParamDescs.InsertOnSubmit(pDesc);
            }

            pDesc.NodeType = pNodeType;
            pDesc.DataType = eType;
            pDesc.DefaultValue = strDefaultValue;

            pDesc.DescID = descID;
            pDesc.Name = descName;

            MainDB.SubmitChanges();

            m_pOldRegNodeTypeParamDescs.Remove(pDesc);

            return pDesc;
        }

        /// <summary>
        /// NodePK descriptors always default to "0".
        /// </summary>
        protected NodeTypeParamDesc RegisterNodeTypeParamDescNodePK(NT eNodeTypeID, Enum eDescID)
        {
            return RegisterNodeTypeParamDesc(eNodeTypeID, eDescID, ParamDescType.NodePK, "0");
        }

        /// <summary>
        /// The typed overloads convert the default with PPageData.ConvertToString using the same
        /// ParamDescType they register, so the stored default matches the declared type.
        /// </summary>
        protected NodeTypeParamDesc RegisterNodeTypeParamDesc(NT eNodeTypeID, Enum eDescID, Int32 iDefaultValue)
        {
            return RegisterNodeTypeParamDesc(eNodeTypeID, eDescID, ParamDescType.Integer, PPageData.ConvertToString(ParamDescType.Integer, iDefaultValue));
        }

        protected NodeTypeParamDesc RegisterNodeTypeParamDesc(NT eNodeTypeID, Enum eDescID, String strDefaultValue)
        {
            return RegisterNodeTypeParamDesc(eNodeTypeID, eDescID, ParamDescType.String, PPageData.ConvertToString(ParamDescType.String, strDefaultValue));
        }

        protected NodeTypeParamDesc RegisterNodeTypeParamDesc(NT eNodeTypeID, Enum eDescID, Single fDefaultValue)
        {
            return RegisterNodeTypeParamDesc(eNodeTypeID, eDescID, ParamDescType.Float, PPageData.ConvertToString(ParamDescType.Float, fDefaultValue));
        }

        protected NodeTypeParamDesc RegisterNodeTypeParamDesc(NT eNodeTypeID, Enum eDescID, Boolean bDefaultValue)
        {
            return RegisterNodeTypeParamDesc(eNodeTypeID, eDescID, ParamDescType.Boolean, PPageData.ConvertToString(ParamDescType.Boolean, bDefaultValue));
        }

        #endregion

        #region Register NodeType Events and Methods

        /// <summary>
        /// Reserved events come from the shared reserved set rather than this driver's E enum, but
        /// are linked to a node type of this driver.
        /// </summary>
        protected NodeTypeEvent RegisterNodeTypeEvent(NT eNodeTypeID, ReservedEvent eEvent)
        {
            return RegisterNodeTypeEvent(GetNodeType(eNodeTypeID), MainDB.Events.GetReservedEvent(eEvent));
        }

        protected NodeTypeEvent RegisterNodeTypeEvent(NT eNodeTypeID, ReservedEvent eEvent, GlobalAlarmType eType)
        {
            return RegisterNodeTypeEvent(GetNodeType(eNodeTypeID), MainDB.Events.GetReservedEvent(eEvent), eType);
        }

        /// <summary>
        /// The driver event must be registered with RegisterEvent first, because GetEvent throws
        /// otherwise.
        /// </summary>
        public NodeTypeEvent RegisterNodeTypeEvent(NT eNodeTypeID, E eEventID)
        {
            return RegisterNodeTypeEvent(GetNodeType(eNodeTypeID), GetEvent(eEventID));
        }

        protected NodeTypeEvent RegisterNodeTypeEvent(NT eNodeTypeID, E eEventID, GlobalAlarmType eType)
        {
            return RegisterNodeTypeEvent(GetNodeType(eNodeTypeID), GetEvent(eEventID), eType);
        }

        /// <summary>
        /// Methods without a control event pass null with Equal and 0 for the comparison arguments.
        /// </summary>
        protected NodeTypeMethod RegisterNodeTypeMethod(NT eNodeTypeID, M eMethodID)
        {
            return RegisterNodeTypeMethod(GetNodeType(eNodeTypeID), GetMethod(eMethodID), null, TermComparator.Equal, 0);
        }

        protected NodeTypeMethod RegisterNodeTypeMethod(NT eNodeTypeID, ReservedMethod eMethod)
        {
            return RegisterNodeTypeMethod(GetNodeType(eNodeTypeID), MainDB.Methods.GetReservedMethod(eMethod), null, TermComparator.Equal, 0);
        }

        /// <summary>
        /// Links a method to a node type with a control event; the comparator and constant are
        /// passed along with it, e.g. Equal and 1 pairs the control event with the value 1.
        /// </summary>
        public NodeTypeMethod RegisterNodeTypeMethod(NT eNodeTypeID, M eMethodID, E eControlEvent, TermComparator eComparator, Int32 iConstant)
        {
            return RegisterNodeTypeMethod(GetNodeType(eNodeTypeID), GetMethod(eMethodID), GetEvent(eControlEvent), eComparator, iConstant);
        }

        protected NodeTypeMethod RegisterNodeTypeMethod(NT eNodeTypeID, M eMethodID, ReservedEvent eControlEvent, TermComparator eComparator, Int32 iConstant)
        {
            return RegisterNodeTypeMethod(GetNodeType(eNodeTypeID), GetMethod(eMethodID), MainDB.Events.GetReservedEvent(eControlEvent), eComparator, iConstant);
        }

        protected NodeTypeMethod RegisterNodeTypeMethod(NT eNodeTypeID, ReservedMethod eMethod, E eControlEvent, TermComparator eComparator, Int32 iConstant)
        {
            return RegisterNodeTypeMethod(GetNodeType(eNodeTypeID), MainDB.Methods.GetReservedMethod(eMethod), GetEvent(eControlEvent), eComparator, iConstant);
        }

        protected NodeTypeMethod RegisterNodeTypeMethod(NT eNodeTypeID, ReservedMethod eMethod, ReservedEvent eControlEvent, TermComparator eComparator, Int32 iConstant)
        {
            return RegisterNodeTypeMethod(GetNodeType(eNodeTypeID), MainDB.Methods.GetReservedMethod(eMethod), MainDB.Events.GetReservedEvent(eControlEvent), eComparator, iConstant);
        }

        #endregion

        #region Register ManualNodeTypes

        /// <summary>
        /// Int32 variant for node types outside the NT enum; both IDs must be registered or
        /// GetNodeType throws.
        /// </summary>
        public ManualNodeType RegisterManualType(Int32 parentID, Int32 childID)
        {
            var pParent = GetNodeType(parentID);
            var pChild = GetNodeType(childID);

            return RegisterManualType(pParent, pChild);
        }

        protected ManualNodeType RegisterManualType(NT eParentID, NT eChildID)
        {
            NodeType pParent = GetNodeType(eParentID);
            NodeType pChild = GetNodeType(eChildID);

            return RegisterManualType(pParent, pChild);
        }

        /// <summary>
        /// Only one non-deleted link per parent and child pair is kept; an existing link is reused
        /// unchanged, and SubmitChanges still runs so any pending change in the context is saved.
        /// </summary>
        protected ManualNodeType RegisterManualType(NodeType pParent, NodeType pChild)
        {
            var pMnt = MainDB.ManualNodeTypes.Where(mnt => mnt.ParentType == pParent && mnt.ChildType == pChild && !mnt.IsDeleted).FirstOrDefault();

            if (pMnt == null)
            {
                pMnt = new ManualNodeType();
                pMnt.ParentType = pParent;
                pMnt.ChildType = pChild;

                MainDB.ManualNodeTypes.InsertOnSubmit(pMnt);
            }

            MainDB.SubmitChanges();

            m_pOldRegManualTypes.Remove(pMnt);

            return pMnt;
        }

        #endregion

        #region Register Events

        /// <summary>
        /// Register event which can not be used as control-event for device methods.
        /// </summary>
        protected Event RegisterEvent(E eEventID, String strName, EventFlags eFlags, String strDesignerGroup, Int32 iDefaultValue, I eIconID, int? iModePrio = null, EventGlobalType eventGlobalType = EventGlobalType.None)
        {
            try
            {
                var pEvent = MainDB.Events.GetEventByID(DeviceTypeObject, eEventID.GetEnumValue());

                if (pEvent == null)
                {
                    pEvent = new Event();
                    MainDB.Events.InsertOnSubmit(pEvent);
                }

                pEvent.DeviceType = DeviceTypeObject;
                pEvent.Name = strName;
                pEvent.EventGlobalType = (int)eventGlobalType;
                pEvent.EventID = eEventID.GetEnumValue();
                pEvent.DefaultValue = iDefaultValue;
                pEvent.EventFlags = eFlags;
                pEvent.Icon = GetIcon(eIconID);
                pEvent.DesignerGroup = strDesignerGroup;
                // iModePrio is optional, and when it is omitted the stored ModePriority is 0.
                pEvent.ModePriority = iModePrio ?? 0;
                MainDB.SubmitChanges();

                m_pOldRegEvents.Remove(pEvent);

                return pEvent;
            }
            catch (Exception err)
            {
                // Wraps any failure with the event ID and name; only the inner message text is
                // kept.
                throw new Exception(String.Format("[ RegisterEvent - EventId: \"{0}\", Name: \"{1}\" ]\n---------------------------------------------------\n{2}", eEventID, strName, err.Message));
            }
        }

        /// <summary>
        /// Register event as control event, only 1 or 0 can be set.
        /// </summary>
        public Event RegisterEvent(E eEventID, String strName, EventFlags eFlags, String strDesignerGroup, Boolean bDefaultValue, I eIconID, int? iModePrio = null, EventGlobalType eventGlobalType = EventGlobalType.None)
        {
            return bDefaultValue ? RegisterEvent(eEventID, strName, eFlags, strDesignerGroup, 1, eIconID, iModePrio, eventGlobalType) : RegisterEvent(eEventID, strName, eFlags, strDesignerGroup, 0, eIconID, iModePrio, eventGlobalType);
        }

        #endregion

        #region Register EventValueDesc

        /// <summary>
        /// Register meaning of event-value.
        /// </summary>
        protected EventValueDesc RegisterEventValue(E eEvent, Int32 iValue, String strName, I eIcon)
        {
            if (String.IsNullOrEmpty(strName) || String.IsNullOrEmpty(strName.Trim()))
            {
                throw new Exception("No name given for EventValue");
            }

            // The event and icon are resolved before the query, so either one being missing throws
            // before any row is touched.
            var pEvent = GetEvent(eEvent);
            var pIcon = GetIcon(eIcon);

            // A value description is matched by event and value among non-deleted rows; for an
            // existing one only the name and icon are replaced.
            var pEventValue = MainDB.EventValueDescs.Where(d => d.Event == pEvent && d.Value == iValue && !d.IsDeleted).FirstOrDefault();
            if (pEventValue == null)
            {
                pEventValue = new EventValueDesc();
                pEventValue.Event = pEvent;
                pEventValue.Value = iValue;

                MainDB.EventValueDescs.InsertOnSubmit(pEventValue);
            }
            pEventValue.Name = strName;
            pEventValue.Icon = pIcon;

            MainDB.SubmitChanges();

            m_pOldEventValueDescs.Remove(pEventValue);

            return pEventValue;
        }

        #endregion

        #region Register Methods

        /// <summary>
        /// Unlike RegisterNodeType and RegisterEvent, the icon lookup here passes false and so uses
        /// the query that skips deleted rows. A null iQueueID is stored as null.
        /// </summary>
        protected Method RegisterMethod(M eMethodID, String strName, MethodFlags eFlags, String strDesignerGroup, String strPPageURL, I eIconID, int? iQueueID)
        {
            try
            {
                var pMethod = MainDB.Methods.GetMethodByID(DeviceTypeObject, eMethodID.GetEnumValue());
                if (pMethod == null)
                {
                    pMethod = new Method();
                    MainDB.Methods.InsertOnSubmit(pMethod);
                }

                pMethod.DeviceType = DeviceTypeObject;
                pMethod.Name = strName;
                pMethod.MethodID = eMethodID.GetEnumValue();
                pMethod.MethodFlags = eFlags;
                pMethod.DesignerGroup = strDesignerGroup;
                pMethod.PPageURL = strPPageURL;
                pMethod.Icon = GetIcon(eIconID, false);
                pMethod.QueueID = iQueueID;
                MainDB.SubmitChanges();

                m_pOldRegMethods.Remove(pMethod);

                return pMethod;
            }
            catch (Exception err)
            {
                throw new Exception(String.Format("[ RegisterMethod: \"{0}\", Name: \"{1}\" ]\n---------------------------------------------------\n{2}", eMethodID, strName, err.Message));
            }
        }

        /// <summary>
        /// Public overload without a queue ID.
        /// </summary>
        public Method RegisterMethod(M eMethodID, String strName, MethodFlags eFlags, String strDesignerGroup, String strPPageURL, I eIconID)
        {
            return RegisterMethod(eMethodID, strName, eFlags, strDesignerGroup, strPPageURL, eIconID, null);
        }

        /// <summary>
        /// NodePK parameters default to "0", like node type NodePK descriptors.
        /// </summary>
        protected MethodParamDesc RegisterMethodParamDescNodePK(M eMethodID, Enum eDescID)
        {
            return RegisterMethodParamDesc(eMethodID, eDescID, ParamDescType.NodePK, "0");
        }

        /// <summary>
        /// The method must be registered first, because GetMethod throws otherwise; an existing
        /// descriptor with the same ID is updated in place.
        /// </summary>
        protected MethodParamDesc RegisterMethodParamDesc(M eMethodId, Int32 descId, String descName, ParamDescType eType, String strDefaultValue)
        {
            var pMethod = GetMethod(eMethodId);
            var pDesc = GetMethodParamDesc(pMethod, descId);

            if (pDesc == null)
            {
                pDesc = new MethodParamDesc();
                MainDB.MethodParamDescs.InsertOnSubmit(pDesc);
            }

            pDesc.Method = pMethod;
            pDesc.DataType = eType;
            pDesc.DefaultValue = strDefaultValue;

            pDesc.DescID = descId;
            pDesc.Name = descName;

            MainDB.SubmitChanges();

            m_pOldRegMethodParamDescs.Remove(pDesc);

            return pDesc;
        }

        /// <summary>
        /// As for node type descriptors, the enum's number is the DescID and its member name is the
        /// Name.
        /// </summary>
        protected MethodParamDesc RegisterMethodParamDesc(M eMethodID, Enum eDescID, ParamDescType eType, String strDefaultValue)
        {
            var descid = eDescID.GetEnumValue();
            var name = eDescID.ToString();

            return RegisterMethodParamDesc(eMethodID, descid, name, eType, strDefaultValue);
        }

        protected MethodParamDesc RegisterMethodParamDesc(M eMethodID, Enum eDescID, Int32 iDefaultValue)
        {
            return RegisterMethodParamDesc(eMethodID, eDescID, ParamDescType.Integer, PPageData.ConvertToString(ParamDescType.Integer, iDefaultValue));
        }

        protected MethodParamDesc RegisterMethodParamDesc(M eMethodID, Enum eDescID, Single fDefaultValue)
        {
            return RegisterMethodParamDesc(eMethodID, eDescID, ParamDescType.Float, PPageData.ConvertToString(ParamDescType.Float, fDefaultValue));
        }

        protected MethodParamDesc RegisterMethodParamDesc(M eMethodID, Enum eDescID, Boolean bDefaultValue)
        {
            return RegisterMethodParamDesc(eMethodID, eDescID, ParamDescType.Boolean, PPageData.ConvertToString(ParamDescType.Boolean, bDefaultValue));
        }

        protected MethodParamDesc RegisterMethodParamDesc(M eMethodID, Enum eDescID, String strDefaultValue)
        {
            return RegisterMethodParamDesc(eMethodID, eDescID, ParamDescType.String, PPageData.ConvertToString(ParamDescType.String, strDefaultValue));
        }

        #endregion

        #region Register Event AlarmType Defaults

        /// <summary>
        /// Resolves the global alarm type row and forwards to the AlarmType overload.
        /// </summary>
        protected void RegisterDefaultEventAlarmType(E eEventID, GlobalAlarmType eAlarmType)
        {
            RegisterDefaultEventAlarmType(eEventID, MainDB.AlarmTypes.GetGlobalAlarmType(eAlarmType));
        }

        /// <summary>
        /// Resolves the event through GetEvent and hands event and alarm type to the base
        /// registration.
        /// </summary>
        protected void RegisterDefaultEventAlarmType(E eEventID, AlarmType pAlarmType)
        {
            base.RegisterDefaultEventAlarmType(GetEvent(eEventID), pAlarmType);
        }

        #endregion

        #region Register Standard

        /// <summary>
        /// Registers the standard block, disarm and enable support on a node type. Example with
        /// bDisarm true and bDisable false: the Blocked and Disarmed events are linked, Block is
        /// controlled by Blocked Equal 0, and Arm by Blocked with the given comparator and
        /// constant, by default Equal 1. With bDisable, Enable is controlled by Blocked Equal 2.
        /// </summary>
        protected void RegisterStandardHWBlock(NT eNodeTypeID, Boolean bDisarm, Boolean bDisable, TermComparator eDisarmControllingComparator = TermComparator.Equal, int iDisarmConstant = 1)
        {
            if (bDisarm || bDisable)
            {
                RegisterNodeTypeEvent(eNodeTypeID, ReservedEvent.Blocked);
                RegisterNodeTypeMethod(eNodeTypeID, ReservedMethod.Block, ReservedEvent.Blocked, TermComparator.Equal, 0);
            }
            if (bDisarm)
            {
                RegisterNodeTypeEvent(eNodeTypeID, ReservedEvent.Disarmed);
                RegisterNodeTypeMethod(eNodeTypeID, ReservedMethod.Arm, ReservedEvent.Blocked, eDisarmControllingComparator, iDisarmConstant);
            }
            if (bDisable)
            {
                RegisterNodeTypeEvent(eNodeTypeID, ReservedEvent.Disabled);
                RegisterNodeTypeMethod(eNodeTypeID, ReservedMethod.Enable, ReservedEvent.Blocked, TermComparator.Equal, 2);
            }
            // With neither option, the node type's ID goes into m_pRegIgnoreBlockForNodeTypeID,
            // which is created on first use; calling this twice for the same type adds the ID
            // twice.
            if (!bDisarm && !bDisable)
            {
                if (m_pRegIgnoreBlockForNodeTypeID == null)
                {
                    m_pRegIgnoreBlockForNodeTypeID = new List<Int32>();
                }
                m_pRegIgnoreBlockForNodeTypeID.Add(eNodeTypeID.GetEnumValue());
            }
        }

        #endregion

        #region Convert Methods

        /// <summary>
        /// Rewrites every stored value of one method parameter with funcConverter, for example
        /// after its format changes: a converter s =&gt; s + "0" turns "5" into "50". Auto action,
        /// alarm action and graphic object rows are limited to non-deleted ones, while method call
        /// rows are all converted. All changes are saved together by the single SubmitChanges at
        /// the end.
        /// </summary>
        protected void ConvertMethodParams(M eMethodID, Enum eDiscID, Func<String, String> funcConverter)
        {
            var pDesc = GetMethodParamDesc(GetMethod(eMethodID), eDiscID);

            var pAutoActionParams = MainDB.AutoActionParams.Where(aap => aap.MethodParamDesc == pDesc).NotDeleted();
            var pMethodCallParams = MainDB.MethodCallParams.Where(mcp => mcp.MethodParamDesc == pDesc);
            var pAlarmActionParams = MainDB.AlarmActionParams.Where(aap => aap.MethodParamDesc == pDesc).NotDeleted();
            var pGraphicObjectActionParam = MainDB.GraphicObjectActionParams.Where(gp => gp.MethodParamDesc == pDesc).NotDeleted();

            foreach (var pParam in pAutoActionParams)
            {
                pParam.Value = funcConverter(pParam.Value);
            }

            foreach (var pParam in pMethodCallParams)
            {
                pParam.Value = funcConverter(pParam.Value);
            }

            foreach (var pParam in pAlarmActionParams)
            {
                pParam.Value = funcConverter(pParam.Value);
            }

            foreach (var pParam in pGraphicObjectActionParam)
            {
                pParam.Value = funcConverter(pParam.Value);
            }

            MainDB.SubmitChanges();
        }

        #endregion

        #region Supervisor

        /// <summary>
        /// Runs until the parent process exits, the database goes into maintenance mode or SQL
        /// Server reports a fatal error. Each pass starts instances for new active root nodes,
        /// kills instances that are gone or dead, drops terminated ones and sleeps five seconds.
        /// Other errors are logged and the loop continues; because the sleep is skipped, the next
        /// pass starts at once.
        /// </summary>
        protected void RunSupervisor<T>(Int32 iServerPK, ServerDatabaseConnectionInfo connectionInfo, Boolean bSingleThreaded, Boolean bDebugSQL, Int32 iParentProcessID, CultureInfo pCulture) where T : BaseDevice<NT, E, M, I>, new()
        {
            DebugLog("Starting driver supervisor", DebugLevel.Debug);

            // Used as the exit-ping flag in the finally block: it stays true on every way out
            // except a fatal SQL error.
            Boolean bAbortedDueToDBError = true;

            var pDeviceInstances = new Dictionary<Node, T>();

            Process pParentProcess = null;
            if (iParentProcessID != -1)
            {
                // GetProcessById throws ArgumentException when the process is not running; this is
                // outside the loop's try, so it reaches LaunchDeviceHandler and gives exit code 9.
                pParentProcess = Process.GetProcessById(iParentProcessID);
            }

            //get my server from database
            var pServer = MainDB.DeviceServers.FindEntityById(iServerPK, false);

            DebugLog("Starting driver history manager", DebugLevel.Debug);
            // The history thread is started before the loop, and the finally block stops it on
            // every way out.
            var pHistoryThread = DbHistoryThread.StartHistoryManagerThread(MainDB, this, 200, true);
            DebugLog("Driver history manager started", DebugLevel.Debug);

            try
            {
                while (true)
                {
                    try
                    {
                        // Returning from inside the try still runs the finally block below, which
                        // stops the history thread and kills every instance.
                        if (pParentProcess != null && pParentProcess.HasExited == true)
                        {
                            DebugLog("Parent process has exited!", DebugLevel.Warning);
                            return;
                        }

                        String strMaintenanceMode = MainDB.MaintenanceMode;
                        if (!String.IsNullOrEmpty(strMaintenanceMode))
                        {
                            DebugLog("Database is in maintenance mode: " + strMaintenanceMode, DebugLevel.Critical);
                            return;
                        }

                        // Active devices for this server and device type are read again on each
                        // pass, so devices added or removed in the database are picked up within
                        // one cycle.
                        var pActiveDevices = MainDB.SpGetActiveDevices(iServerPK, DeviceTypeObject.Pk).ToList();

                        //create instances
                        foreach (var pDevice in pActiveDevices)
                        {
                            var pNode = MainDB.Nodes.FindEntityById(pDevice.RootNodePK, false);
                            if (pDeviceInstances.ContainsKey(pNode) == false)
                            {
                                // Each start sleeps five seconds, so a pass that finds three new
                                // devices spends at least fifteen seconds before the dead-instance
                                // check.
                                StartDeviceInstance(pDeviceInstances, pServer, pNode, connectionInfo, bDebugSQL, pCulture);
                            }
                        }

                        //check for dead instances
                        foreach (var kvp in pDeviceInstances)
                        {
                            // An instance is killed when its root node is no longer active or it
                            // is dead. Killing does not remove it from the map; that happens only
                            // in CleanupInstanceList, once IsTerminated reports true.
                            if (pActiveDevices.Where(d => d.RootNodePK == kvp.Key.Pk).Any() == false ||
                                IsDeviceInstanceDead(kvp.Key, kvp.Value) == true)
                            {
                                KillDeviceInstance(iServerPK, kvp.Value, true);
                            }
                        }

                        //clean-up instance list
                        CleanupInstanceList(pDeviceInstances);

                        // Fixed five-second poll interval between passes.
                        Thread.Sleep(5 * 1000);
                    }
                    catch (SqlException e)
                    {
                        // SQL Server errors with severity above 19 are fatal and end the
                        // connection, so the supervisor stops instead of retrying; with the flag
                        // now false, the instances are killed without the exit ping.
                        if (e.Class > 19)
                        {
                            DebugLog(String.Format("Sql Server is dead, aborting driver. (Class={0}, Error={1}, Message={2})", e.Class, e.ErrorCode, e.Message), DebugLevel.Critical);
                            bAbortedDueToDBError = false;
                            return;
                        }
                        else
                        {
                            LogUnhandledException(e, "RunSupervisor");
                        }
                    }
                    catch (Exception e)
                    {
                        LogUnhandledException(e, "RunSupervisor");
                    }
                }
            }
            finally
            {
                DebugLog("Exiting supervisor. Terminating child threads", DebugLevel.Warning);
                pHistoryThread.ExitThread();
                foreach (var kvp in pDeviceInstances)
                {
                    KillDeviceInstance(iServerPK, kvp.Value, bAbortedDueToDBError);
                }
            }
        }

        #endregion

        #region Instances

        /// <summary>
        /// Builds a fresh T for one root node, with its own main and log contexts. Device, root
        /// node, server and subscriber are loaded again through the instance's own MainDB, so the
        /// instance works only with entities from its own context and not the supervisor's. Hooks
        /// run in this order: DeviceCreated, StartThread, DeviceStarted; the instance is added to
        /// the map last, so a failure before that leaves it out and the next pass tries again.
        /// </summary>
        private void StartDeviceInstance<T>(Dictionary<Node, T> pDeviceInstances, DeviceServer pServer, Node pRootNode, ServerDatabaseConnectionInfo connectionInfo, bool bDebugSQL, CultureInfo pCulture)
        where T : BaseDevice<NT, E, M, I>, new()
        {
            DebugLog(String.Format("Starting driver instance '{0}' ({1})...", pRootNode.Name, pRootNode.Pk), DebugLevel.Debug);

            T pDevice = new T();
            pDevice.DeviceTypeID = DeviceTypeID;
            pDevice.DeviceTypeClass = DeviceTypeClass;

            //setup database connection
            string strApplicationName = AppDomain.CurrentDomain.FriendlyName + " [" + pRootNode.Name + "]";
            WELNETEC4Main pMainContext = WELNETEC4Main.NewMainContext(connectionInfo, strApplicationName, false);
            WELNETEC4Main pLogContext = WELNETEC4Main.NewLogContext(connectionInfo, strApplicationName, false);
            pMainContext.OnUnhandledException += pDevice.LogUnhandledException;
            pLogContext.OnUnhandledException += pDevice.LogUnhandledException;
            pDevice.MainDB = pMainContext;
            pDevice.LogDB = pLogContext;

            if (bDebugSQL)
            {
                pMainContext.DebugLog = pRootNode.Name;
            }

            //rename thread
            pDevice.Thread.Name = pRootNode.Name;
            pDevice.Thread.CurrentUICulture = pCulture;

            //copy objects
            pDevice.DeviceObject = pDevice.MainDB.Devices.FindEntityById(pRootNode.Device.Pk, false);
            pDevice.RootNode = pDevice.MainDB.Nodes.FindEntityById(pRootNode.Pk, false);
            pDevice.ServerObject = pDevice.MainDB.DeviceServers.FindEntityById(pServer.Pk, false);
            pDevice.SubscriberObject = pDevice.MainDB.Subscribers.GetSubscriber(pRootNode.Device);

            // create the subscriber if it does not exist
            if (pDevice.SubscriberObject == null)
            {
                DebugLog($"No subscriber found for driver instance '{pDevice.RootNode.Name}', creating new...", DebugLevel.Warning);

                pDevice.SubscriberObject = Subscriber.NewDefault(pDevice.DeviceObject);

                pDevice.MainDB.Subscribers.InsertOnSubmit(pDevice.SubscriberObject);
                pDevice.MainDB.SubmitChanges();
            }

            // The instance runs in failover mode on every server that is not the primary for its
            // device.
            pDevice.IsFailover = !pDevice.ServerObject.IsPrimaryFor(pDevice.DeviceObject);
            if (pDevice.IsFailover)
            {
                DebugLog(String.Format("Driver instance '{0}' ({1}) is in failover mode", pDevice.RootNode.Name, pRootNode.Pk), DebugLevel.Warning);
            }

            //make sure subscriber is not stuck in resend
            try
            {
                pDevice.MainDB.SubscriberTools.InitSubscriberStatus(pDevice.SubscriberObject);
            }
            catch (EHistoryUnsyncronized) { }

            // The start ping goes through the supervisor's context, not the instance's own.
            MainDB.SpPingDevice(pServer.Pk, pDevice.DeviceObject.Pk, true);

            //startup
            DeviceCreated(pDevice);

            pDevice.StartThread();

            DeviceStarted(pDevice);

            pDeviceInstances.Add(pRootNode, pDevice);

            DebugLog(String.Format("Driver instance '{0}' ({1}) started", pRootNode.Name, pRootNode.Pk), DebugLevel.Debug);

            //sleep for 5 secs to avoid exception when new instance is inserted to table NodeStatus in the db
            Thread.Sleep(5 * 1000);
        }

        /// <summary>
        /// Stops the instance thread first; the stop ping runs only when bExitPing is true, and its
        /// errors are reported but do not stop the shutdown.
        /// </summary>
        private void KillDeviceInstance<T>(Int32 iServerPK, T pDeviceInstance, Boolean bExitPing)
        where T : BaseDevice<NT, E, M, I>, new()
        {
            DebugLog("Killing driver instance '" + pDeviceInstance.RootNode.Name + "'...", DebugLevel.Debug);

            //kill thread
            pDeviceInstance.ExitThread();

            try
            {
                if (bExitPing == true)
                {
                    MainDB.SpPingDevice(iServerPK, pDeviceInstance.DeviceObject.Pk, false);
                }
            }
            catch (Exception e)
            {
                OnUnhandledException(e, "KillDeviceInstance");
            }

            DebugLog("Driver instance " + pDeviceInstance.RootNode.Name + " killed", DebugLevel.Debug);
        }

        /// <summary>
        /// An instance counts as dead when its thread has terminated, or when its device has no
        /// subscriber or a subscriber in the Terminated state.
        /// </summary>
        private Boolean IsDeviceInstanceDead<T>(Node pRootNode, T pDeviceInstance)
        where T : BaseDevice<NT, E, M, I>, new()
        {
            //terminated?
            if (pDeviceInstance.IsTerminated())
            {
                DebugLog("Driver instance '" + pDeviceInstance.RootNode.Name + "' is dead!", DebugLevel.Warning);
                return true;
            }

            //no subscriber?
            var pSubscriber = MainDB.Subscribers.GetSubscriber(pRootNode.Device);
            if (pSubscriber == null || pSubscriber.State == SubscriberState.Terminated)
            {
                DebugLog("Driver instance '" + pDeviceInstance.RootNode.Name + "' is dead!", DebugLevel.Warning);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Terminated entries are collected first and removed in a second loop, because removing
        /// from a Dictionary while enumerating it throws InvalidOperationException.
        /// DeviceTerminated runs for each one before its removal.
        /// </summary>
        private void CleanupInstanceList<T>(Dictionary<Node, T> pDeviceInstances)
        where T : BaseDevice<NT, E, M, I>, new()
        {
            var pTerminatedDeviceInstances = new Dictionary<Node, T>();
            foreach (var kvp in pDeviceInstances)
            {
                if (kvp.Value.IsTerminated())
                    pTerminatedDeviceInstances.Add(kvp.Key, kvp.Value);
            }
            foreach (var kvp in pTerminatedDeviceInstances)
            {
                DeviceTerminated(kvp.Value);
                pDeviceInstances.Remove(kvp.Key);
            }
        }

        /// <summary>
        /// Called after the instance is configured and its subscriber set up, but before its thread
        /// starts.
        /// </summary>
        protected virtual void DeviceCreated<T>(T theDevice)
        where T : BaseDevice<NT, E, M, I>, new()
        {
        }

        /// <summary>
        /// Called right after StartThread and before the instance is added to the map.
        /// </summary>
        protected virtual void DeviceStarted<T>(T theDevice)
        where T : BaseDevice<NT, E, M, I>, new()
        {
        }

        /// <summary>
        /// Called from CleanupInstanceList just before the terminated instance leaves the map.
        /// </summary>
        protected virtual void DeviceTerminated<T>(T theDevice)
        where T : BaseDevice<NT, E, M, I>, new()
        {
        }

        #endregion

        #endregion
    }
}
