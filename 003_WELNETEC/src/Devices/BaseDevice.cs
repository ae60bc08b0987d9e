using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using NeoLinq;

using WELNETEC.BaseDevice;
using WELNETEC.DataAccessLayer;
using WELNETEC.DebugTools;
using WELNETEC.Devices.Reserved;
using WELNETEC.Licensing;
using WELNETEC.Properties;
using WELNETEC.Support;
using WELNETEC.Threading;

using Solrovia.Licensing;
using Solrovia.Unison.Abstractions.Client;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.FileSystem;
using Solrovia.Unison.Common.Logging;
using Solrovia.Unison.Common.Logic;

namespace WELNETEC.Devices
{
  /// <summary>
  /// Baseclass for a WELNETEC device. A WELNETEC device is a process which handles the server, subscriber and device tables in the database and more.
  /// A device is activated by calling the method Start()
  /// </summary>
  public abstract partial class BaseDevice : WorkerThread
  {
    private static bool _isInitalLaunch = true;
        #region Constants
    /// <summary>
    /// Possible modes for block method handling
    /// </summary>
    public enum BlockMethodType
    {
      /// <summary>
      /// The node should be armed
      /// </summary>
      Arm = 0,

      /// <summary>
      /// The node should be disarmed
      /// </summary>
      Disarm = 1,

      /// <summary>
      /// The node should be disabled
      /// </summary>
      Disable = 2
    }

    /// <summary>
    /// Default bltocking methods, see HandleDefaultBlock()
    /// </summary>
    private enum DefaultBlockMode
    {
      /// <summary>
      /// The node should be blocked, as when disarmed/blocked
      /// See HandleDefaultBlock()
      /// </summary>
      Block = 0,

      /// <summary>
      /// The node should be disabled, as when disabled
      /// See HandleDefaultBlock()
      /// </summary>
      Disable = 1,

      /// <summary>
      /// Custom blocking, depending on config params
      /// See HandleDefaultBlock()
      /// </summary>
      Custom = 2
    }
        #endregion


        #region Variables
    /// <summary>
    /// Timers for replacing event status with stored status from before block after block timeouts
    /// </summary>
    private readonly Dictionary<Node, DateTime> m_pBlockTimeout = new Dictionary<Node, DateTime>();

    private readonly Dictionary<Node, CustomBlockData> m_pCustomBlockTimeout = new Dictionary<Node, CustomBlockData>();

    /// <summary>
    /// Blocking events per event per node
    /// </summary>
    protected Dictionary<Node, Dictionary<Event, List<Event>>> m_pBlockStatus;

    private DayType m_pCurrentDayType;

    private bool m_bMethodEventRecursion = false;

    /// <summary>
    /// Nodes currently running
    /// </summary>
    private Dictionary<int, Node> m_pStartedNodes;

    /// <summary>
    /// Current changed node parameters
    /// </summary>
    private Dictionary<Node, List<int>> m_pChangedNodeParams;
    private List<PresenceZoneMember> m_pPresenceZoneMembers;

    /// <summary>
    /// The alarm engine
    /// </summary>
    protected AlarmEngine   m_pAlarmEngine;

    /// <summary>
    /// Valid license or not, if system device first in run
    /// </summary>
    private bool            m_bTermTemplateCacheRebuildNeeded = false;
    private bool            isValidLicense                    = false;
    private DateTime        m_dtLastActiveDayCheck            = DateTime.MinValue;

    /// <summary>
    /// The terms for events grouped by event
    /// </summary>
    private Dictionary<int, Dictionary<int, TermTemplateConfig>> m_pTermTemplateConfigCache;

    /// <summary>
    /// Should maintenance mode checking be performed this run
    /// </summary>
    private bool                                                 m_bCheckMaintenance = false;

    // Should we check all events for changes
    private bool                                                 m_bTermChanged      = false;

    private DateTime                                             m_dtLastUnhandledException      = DateTime.MaxValue;
    private int                                                  m_iExceptionCounter             = 0;
    protected List<NodeType>                                     m_pOldRegNodeTypes              = null;
    protected List<NodeTypeParamDesc>                            m_pOldRegNodeTypeParamDescs     = null;
    protected List<Event>                                        m_pOldRegEvents                 = null;
    protected List<Method>                                       m_pOldRegMethods                = null;
    protected List<Icon>                                         m_pOldRegIcons                  = null;
    protected List<MethodParamDesc>                              m_pOldRegMethodParamDescs       = null;
    protected List<NodeTypeMethod>                               m_pOldRegNodeTypeMethods        = null;
    protected List<NodeTypeEvent>                                m_pOldRegNodeTypeEvents         = null;
    protected List<ManualNodeType>                               m_pOldRegManualTypes            = null;
    internal List<EventValueDesc>                                m_pOldEventValueDescs           = null;
    internal List<int>                                           m_pRegIgnoreBlockForNodeTypeID  = null;
    private Dictionary<int, MethodCallData>                      m_pRunningMethods               = new Dictionary<int, MethodCallData>();
    private Dictionary<int, Node>                     SyncRootNodes                              = new Dictionary<int, Node>();
    protected static string[]                                    s_arCommandLineArgs             = null;

    /// <summary>
    /// Default term template
    /// </summary>
    private TermTemplate                                         m_pDefaultTermTemplate;

        #endregion

        #region Delegates
    /// <summary>
    /// Event for subscribers to notify changes on any node
    /// </summary>
    public event Action<Node, List<int>> OnNodeConfigEvent;

    /// <summary>
    /// Event for subscribers to notify changes on any node
    /// </summary>
    public event Action<Node>   OnStopNodeEvent;

    /// <summary>
    /// Event raised when the device terminates
    /// </summary>
    public event Action OnStopDevice;

        #endregion

        #region Abstract members

    internal abstract void HandleOnNodeConfigAction(Node pNode, List<int> pChangedDescIDs);

    internal abstract void HandleOnInitNode(Node pNode, bool bGenerating);

    internal abstract ChildNodeRunMode HandleOnStartNode(Node pNode);

    internal abstract ChildNodeRunMode HandleOnStopNode(Node pNode);

    internal abstract string HandleGetNodeCreateAnswer(Node pParentNode, NodeType pChildNodeType);

    protected abstract string GetDeviceTypeName();

    protected abstract void SetupDeviceType();

    protected abstract void CheckRegistration();

    internal abstract void HandleSync(Node pParentNode);

        #endregion

        #region Properties

    protected MethodEventOperator MethodEventOperatorHandler { get; set; }

    /// <summary>
    /// Device type ID
    /// </summary>
    internal Guid DeviceTypeID { get; set; }

    /// <summary>
    /// Device type classification
    /// </summary>
    internal DeviceTypeClass DeviceTypeClass { get; set; }

    /// <summary>
    /// Connection to the main database (opened with login info from GlobalVariables)
    /// </summary>
    public WELNETEC4Main MainDB { get; internal set; }

    /// <summary>
    /// Connection to the log database (opened with login info from GlobalVariables)
    /// </summary>
    public WELNETEC4Main LogDB { get; internal set; }

    /// <summary>
    /// Device entity
    /// </summary>
    public Device DeviceObject { get; internal set; }

    /// <summary>
    /// Server entity
    /// </summary>
    public DeviceServer ServerObject { get; internal set; }

    /// <summary>
    /// Subscriber entity
    /// </summary>
    public Subscriber SubscriberObject { get; internal set; }

    /// <summary>
    /// Root node
    /// </summary>
    public Node RootNode { get; internal set; }

    public bool IsFailover { get; internal set; }

    /// <summary>
    /// DeviceType entity
    /// </summary>
    public DeviceType DeviceTypeObject
    {
      get
      {
        // The device type is loaded once and cached for the life of the device.
        if (m_pDeviceType == null)
          m_pDeviceType = MainDB.DeviceTypes.GetDeviceTypeByID(DeviceTypeID);
        return m_pDeviceType;
      }
    }

    /// <summary>
    /// This devices deviceType instance
    /// </summary>
    internal DeviceType m_pDeviceType;

    /// <summary>
    /// Gets the specified node type's parameter description for the specified description id.
    /// </summary>
    /// <param name="pNodeType">The node type whose parameter description is needed.</param>
    /// <param name="descID">The ID which identifies the parameter description needed - usually an enum.</param>
    /// <returns></returns>
    public NodeTypeParamDesc GetNodeTypeParamDesc(NodeType pNodeType, Enum eDescID)
    {
      return MainDB.NodeTypeParamDescs.GetNodeTypeParamDescByID(pNodeType, eDescID);
    }

    /// <summary>
    /// Gets the specified node type's parameter description for the specified description id and allow searching deleted types.
    /// </summary>
    /// <param name="pNodeType">The node type whose parameter description is needed.</param>
    /// <param name="descID">The ID which identifies the parameter description needed - usually an enum.</param>
    /// <param name="bIncludeDeleted">Should the method include deleted types?</param>
    /// <returns></returns>
    public NodeTypeParamDesc GetNodeTypeParamDesc(NodeType pNodeType, Enum eDescID, bool bIncludeDeleted)
    {
      return MainDB.NodeTypeParamDescs.GetNodeTypeParamDescByID(pNodeType, eDescID, bIncludeDeleted);
    }

    /// <summary>
    /// Gets the specified method's parameter description for the specified description id.
    /// </summary>
    /// <param name="pMethod">The method which contains the needed parameter description.</param>
    /// <param name="descID">The ID which identifies the parameter description needed - usually an enum.</param>
    /// <returns></returns>
    public MethodParamDesc GetMethodParamDesc(Method pMethod, Enum eDescID)
    {
      return GetMethodParamDesc(pMethod, Tools.GetEnumValue(eDescID));
    }

    /// <summary>
    /// Gets the specified method's parameter description for the specified description id.
    /// </summary>
    /// <param name="pMethod">The method which contains the needed parameter description.</param>
    /// <param name="descId">The ID which identifies the parameter description needed.</param>
    /// <returns></returns>
    public MethodParamDesc GetMethodParamDesc(Method pMethod, int descId)
    {
      return MainDB.MethodParamDescs.Where(d => d.Method_fk == pMethod.Pk && d.DescID == descId && !d.IsDeleted).FirstOrDefault();
    }

    /// <summary>
    /// Gets the active daytype. No recalculation if same day as last check.
    /// </summary>
    public DayType CurrentDayType
    {
      get
      {
        // The day type is recalculated once per local day. OnSpecialDayAction resets the check
        // date so that a changed special day takes effect.
        if (m_dtLastActiveDayCheck != DateTime.Today)
        {
          m_pCurrentDayType = MainDB.DayTypes.GetDayTypeFor(DateTime.Today, DeviceObject.Calendar);
          m_dtLastActiveDayCheck = DateTime.Today;
        }
        return m_pCurrentDayType;
      }
    }

    /// <summary>
    /// Checks if pNode or any of it's parents has a com error status on. Devices overriding HasComError must calculate
    /// the value themselves and not use the event status.
    /// </summary>
    /// <param name="pNode">The node to be checked</param>
    /// <param name="bCheckParents">If true the value will include possible parents check.</param>
    /// <returns></returns>
    public bool HasComError(Node pNode, bool bCheckParents = false)
    {
      Dictionary<Event, EventStatus> pStatuses = m_pAlarmEngine.GetNodeStatus(pNode);
      if (pStatuses != null)
      {
        foreach (KeyValuePair<Event, EventStatus> pStatus in pStatuses)
          if (((int)pStatus.Key.EventFlags & (int)EventFlags.ComError) == (int)EventFlags.ComError &&
              pStatus.Value.Status != pStatus.Key.DefaultValue)
            return true;
      }

      if (bCheckParents)
      {
        // Parents are checked recursively up to the root. The first communication error found ends
        // the search.
        if (pNode.Parent_fk != null)
          return HasComError(pNode.Parent, true);
      }

      return false;
    }

        #endregion

    #region Event status

    /// <summary>
    /// Called by the alarm engine when an event status is sent
    /// </summary>
    protected void OnEventStatusSent(Node pNode, Event pEvent, int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, out bool bSupressEvent, bool bSameStatus)
    {
      bSupressEvent = false;

      // Communication lost - begin sync on the node
      if (pEvent.EventFlags.HasFlag(EventFlags.ComError) && !bSameStatus && iStatus != pEvent.DefaultValue)
      {
        BeginSync(pNode);
        m_pAlarmEngine.UpdateEventStatusCache(pNode, pEvent, iStatus, bTestMode, strMessage, dtEventTime, bBlocked, string.Empty, null, null, null, null);
      }

      string strLog = string.Format("Sending event on '{0}'  -->  '{1}' = {2}", pNode, pEvent, iStatus);
      if (!string.IsNullOrEmpty(strMessage))
        strLog += string.Format(" ({0})", strMessage);
      if (bTestMode)
        strLog += " [Test]";

      DebugLog(strLog, DebugLevel.Trace);
    }

    /// <summary>
    /// Returns the current status of an event on a node, or the default value if unknown
    /// </summary>
    protected int GetEventStatus(Event pEvent, Node pNode, bool fetchFromDBIfNotCached = false)
    {
      EventStatus pStatus = m_pAlarmEngine.GetEventStatus(pNode, pEvent, fetchFromDBIfNotCached);
      if (pStatus != null)
        return pStatus.Status;

      return pEvent.DefaultValue;
    }

    /// <summary>
    /// Returns the current message of an event on a node, or an empty string if unknown
    /// </summary>
    protected string GetEventStatusMessage(Event pEvent, Node pNode, bool fetchFromDBIfNotCached = false)
    {
      EventStatus pStatus = m_pAlarmEngine.GetEventStatus(pNode, pEvent, fetchFromDBIfNotCached);
      if (pStatus != null)
        return pStatus.Message;

      return "";
    }

    /// <summary>
    /// Returns true if the event has a cached status on the node
    /// </summary>
    protected bool HasEventStatus(Event pEvent, Node pNode)
    {
      return m_pAlarmEngine.GetEventStatus(pNode, pEvent, false) != null;
    }

    /// <summary>
    /// Sends the current status of the event again
    /// </summary>
    protected void ResendEventStatus(Event pEvent, Node pNode, bool bResetBlocked)
    {
      EventStatus pStatus = m_pAlarmEngine.GetEventStatus(pNode, pEvent, false);
      if (pStatus == null)
      {
        SetEventStatus(new EventStatusParams(pEvent, pNode, pEvent.DefaultValue, false, string.Empty, DateTime.UtcNow));
        return;
      }

      SetEventStatus(new EventStatusParams(pEvent, pNode, pStatus.Status, pStatus.TestMode, pStatus.Message, pStatus.EventTime, false, true, pStatus.Blocked && !bResetBlocked, string.Empty, null)
      {
        PersonName = pStatus.PersonName,
        OperatorPK = pStatus.OperatorPK,
        UserPK = pStatus.UserPK
      });
    }

    /// <summary>
    /// Sets the status of an event on a node
    /// </summary>
    public bool SetEventStatus(EventStatusParams eventStatusParams)
    {
      // A reserved event ID is resolved to its Event row only when no Event object was given and
      // the ID is non-negative. A negative ID means "none", and PEvent then stays as supplied.
      if (eventStatusParams.PEvent == null && (int)eventStatusParams._eEventId >= 0)
        eventStatusParams.PEvent = MainDB.Events.GetReservedEvent(eventStatusParams._eEventId);

      // The maintenance check runs before every status write. Once a write fails,
      // m_bCheckMaintenance is set, so the next call re-checks and throws EMaintenanceMode if the
      // database reports maintenance mode.
      CheckMaintenance();

      if (eventStatusParams.PNode == null || eventStatusParams.PNode.IsDeleted)
        return false;

      try
      {
        if (!eventStatusParams.PNode.Enabled && !eventStatusParams.BForce)
          return false;

        // Communication restored - sync the node and resend the method call queue
        bool bComRestored = false;
        // Communication is treated as restored when a communication event returns to its default
        // value while the cached status still differs from it. In that case the node is resynced
        // and its queued method calls are resent before the new status is stored. When
        // SyncDisabled is set, restoring communication does neither.
        if (((int)eventStatusParams.PEvent.EventFlags & (int)EventFlags.ComError) == (int)EventFlags.ComError &&
            eventStatusParams.IStatus == eventStatusParams.PEvent.DefaultValue &&
            GetEventStatus(eventStatusParams.PEvent, eventStatusParams.PNode) != eventStatusParams.IStatus &&
            !SyncDisabled)
        {
          HandleSync(eventStatusParams.PNode);
          MainDB.SpResendMethodCallQueue(eventStatusParams.PNode.TreePath, true);
          bComRestored = true;
        }

        eventStatusParams.ApplyEventPerson(MethodEventOperatorHandler.GetEventOperator(eventStatusParams.PEvent, eventStatusParams.PNode));

        // While any blocking event is registered for this event on the node, the new status is
        // stored as blocked unless the caller forces it. A forced status always clears the blocked
        // flag.
        if (GetBlockStatus(eventStatusParams.PNode, eventStatusParams.PEvent).Count > 0 && !eventStatusParams.BForce)
          eventStatusParams.BBlocked = true;
        else if (eventStatusParams.BForce)
          eventStatusParams.BBlocked = false;

        bool bResult = m_pAlarmEngine.SetEventStatus(eventStatusParams.PNode, eventStatusParams.PEvent, eventStatusParams.IStatus, eventStatusParams.BTestMode,
                                                     eventStatusParams.StrMessage ?? string.Empty, eventStatusParams.DtEventTime, eventStatusParams.BResend,
                                                     eventStatusParams.BBlocked, eventStatusParams.StrCookie,
                                                     eventStatusParams.MethodCall?.Subscriber, eventStatusParams.MethodCall?.SourceIP,
                                                     eventStatusParams.PersonName, eventStatusParams.OperatorPK, eventStatusParams.UserPK);

        // CheckMethodCalls may run method handlers that set event statuses again, and so re-enter
        // this method. The flag limits the method-call check to the outermost call, and the
        // finally block resets the flag even if the check throws.
        if (bComRestored && !m_bMethodEventRecursion)
        {
          m_bMethodEventRecursion = true;
          try
          {
            MainDB.MethodCallTools.CheckMethodCalls(DeviceObject);
          }
          finally
          {
            m_bMethodEventRecursion = false;
          }
        }

        return bResult;
      }
      catch (Exception e)
      {
        DebugLog(string.Format("SetEventStatus: {0}", e.Message), DebugLevel.Error);
        // Forces the next SetEventStatus or CheckMethodCalls call to re-read the maintenance mode
        // before doing more work.
        m_bCheckMaintenance = true;
        throw;
      }
    }

    /// <summary>
    /// Shows or hides an event on a node
    /// </summary>
    public void SetEventVisibility(Event pEvent, Node pNode, bool bVisible)
    {
      if (!bVisible)
        MainDB.SpHideNodeEvent(pNode.Pk, pEvent.Pk, pEvent.DefaultValue);
      else
        MainDB.SpShowNodeEvent(pNode.Pk, pEvent.Pk);
    }

    /// <summary>
    /// Shows or hides a reserved event on a node
    /// </summary>
    public void SetEventVisibility(ReservedEvent eEventID, Node pNode, bool bVisible)
    {
      SetEventVisibility(MainDB.Events.GetReservedEvent(eEventID), pNode, bVisible);
    }

    #endregion

    #region Device hooks

    /// <summary>
    /// Device specific work, called from the main loop
    /// </summary>
    protected virtual void DeviceLoop()
    {
    }

    /// <summary>
    /// Called when the device is initialized
    /// </summary>
    protected virtual void OnInitDevice()
    {
    }

    /// <summary>
    /// Called when the device terminates
    /// </summary>
    protected virtual void OnTerminateDevice()
    {
    }

    /// <summary>
    /// Called when the database history was unsyncronized at startup
    /// </summary>
    protected virtual void OnHistoryUnsyncronized()
    {
    }

    #endregion

    /// <summary>
    /// A local storage of presence zone members loaded dynamically
    /// </summary>
    private void ReloadPresenceZoneMembers()
    {
      m_pPresenceZoneMembers = (from m    in MainDB.PresenceZoneMembers
                                join n    in MainDB.Nodes on m.DoorEnv equals n
                                where n.Device == DeviceObject && m.IsDeleted == false
                                select m).ToList();
    }

    /// <summary>
    /// Determines, when a door event changes status, if any presence zones are changed and if they are entering or exiting zones
    /// </summary>
    /// <param name="pDoor">The door whose event status has changed</param>
    /// <param name="bEnter">The percieved direction of the person</param>
    /// <returns>The result from the presenceZone configuration changes</returns>
    public PresenceZoneResult GetEnterExitPresenceZoneResult(Node pDoor, bool bEnter)
    {
      if (m_pPresenceZoneMembers == null)
        ReloadPresenceZoneMembers();

      PresenceZoneResult pResult = new PresenceZoneResult();
      // The member list is loaded lazily and dropped by MainDB_OnDbNotify when the members table
      // changes.
      foreach (PresenceZoneMember pMember in m_pPresenceZoneMembers.Where(m => m.DoorEnv == pDoor))
      {
        // Each member counts as at most one enter or one exit for a given direction. Entry wins
        // when both apply.
        if (bEnter && (pMember.InFunction == PresenceZoneMemberType.Entrance || pMember.InFunction == PresenceZoneMemberType.EntranceWithAP) ||
            !bEnter && (pMember.OutFunction == PresenceZoneMemberType.Entrance || pMember.OutFunction == PresenceZoneMemberType.EntranceWithAP))
        {
          PresenceZone pZone = pMember.PresenceZone;
          pResult.EnterZones.Add(pZone);
        }
        else if (bEnter && (pMember.InFunction == PresenceZoneMemberType.Exit || pMember.InFunction == PresenceZoneMemberType.ExitWithAP) ||
                 !bEnter && (pMember.OutFunction == PresenceZoneMemberType.Exit || pMember.OutFunction == PresenceZoneMemberType.ExitWithAP))
        {
          PresenceZone pZone = pMember.PresenceZone;
          pResult.ExitZones.Add(pZone);
        }
      }

      return pResult;
    }

    /// <summary>
    /// Logs a person in or out of presence zones, based on their present area, returning the changes
    /// </summary>
    public PresenceZoneResult EnterExitPresenceZone(Node pDoor, Card pCard, bool bEnter, DateTime? dtUtcDate = null)
    {
      PresenceZoneResult pResult = GetEnterExitPresenceZoneResult(pDoor, bEnter);
      foreach (PresenceZone pZone in pResult.EnterZones)
        MainDB.SpEnterPresenceZone(pZone.Pk, pZone.Node.FullName, pCard.User.Pk, pCard.User.Name, pCard.Pk, pCard.Name, dtUtcDate);
      foreach (PresenceZone pZone in pResult.ExitZones)
        MainDB.SpExitPresenceZone(pZone.Pk, pZone.Node.FullName, pCard.User.Pk, pCard.User.Name, pCard.Pk, pCard.Name, 1, null, null, dtUtcDate);
      return pResult;
    }

    /// <summary>
    /// Logs a person in or out of presence zones, based on their present area
    /// </summary>
    public void EnterExitPresenceZone(PresenceZone pPresenceZone, User pUser, Card pCard, bool bEnter, DateTime? dtUtcDate = null)
    {
      if (bEnter)
        MainDB.SpEnterPresenceZone(pPresenceZone.Pk, pPresenceZone.Node.FullName, pUser.Pk, pUser.Name, pCard?.Pk ?? 0, pCard?.Name ?? string.Empty, dtUtcDate);
      else
        MainDB.SpExitPresenceZone(pPresenceZone.Pk, pPresenceZone.Node.FullName, pUser.Pk, pUser.Name, pCard?.Pk ?? 0, pCard?.Name ?? string.Empty, 1, null, string.Empty, dtUtcDate);
    }

    /// <summary>
    /// Log a card read
    /// </summary>
    public void LogAccess(Node pNode, Card pCard, WELNETEC.DataAccessLayer.Event pEvent, DateTime dtUtcDate, string strMessage = null)
    {
      int iNodePK = pNode == null ? 0 : pNode.Pk;
      string strNodeName = pNode?.Name ?? "-";
      string strNodeLabel = pNode == null || pNode.Label == null ? "-" : pNode.Label;

      if (strMessage == null)
        strMessage = string.Empty;

      MainDB.SpLogAccess(iNodePK, strNodeName, strNodeLabel, pCard.Pk, pCard.Name, pCard.User.Pk, pCard.User.Name, pEvent.Pk, pEvent.Name, strMessage, dtUtcDate);
    }

    /// <summary>
    /// Log a card read
    /// </summary>
    public void LogAccess(Node pNode, byte[] arCardData, WELNETEC.DataAccessLayer.Event pEvent, DateTime dtUtcDate, string strMessage = null)
    {
      int iNodePK = pNode == null ? 0 : pNode.Pk;
      string strNodeName = pNode?.Name ?? "-";
      string strNodeLabel = pNode == null || pNode.Label == null ? "-" : pNode.Label;
      // Raw card data is logged as a 0x-prefixed hex string with no card or user key. Empty data
      // logs "-".
      string strCardName = arCardData == null || arCardData.Length == 0 ? "-" : "0x" + CardDataLogic.BytesToHexString(arCardData);

      if (strMessage == null)
        strMessage = string.Empty;

      MainDB.SpLogAccess(iNodePK, strNodeName, strNodeLabel, 0, strCardName, 0, "-", pEvent.Pk, pEvent.Name, strMessage, dtUtcDate);
    }

    #region Blocking

    /// <summary>
    /// Timeout data for hardware blocks
    /// </summary>
    private class CustomBlockData
    {
      public CustomBlockData(DateTime dtUntil, Method pArmMethod)
      {
        Until     = dtUntil;
        ArmMethod = pArmMethod;
        Pending   = true;
        Created   = DateTime.UtcNow;
      }

      public DateTime Created { get; private set; }
      public DateTime Until { get; set; }
      public Method ArmMethod { get; set; }
      public bool Pending { get; set; }
    }

    /// <summary>
    /// Default handler for BlockMethods
    /// Automatically called if the device implements the methods AlarmArm, AlarmDisarm and AlarmDisable
    /// </summary>
    /// <param name="pNode">Node to block</param>
    /// <param name="dtUntil">Time to block</param>
    protected virtual void HandleBlockMethod(MethodCallData pMethodData, BlockMethodType eType, DateTime? dtUntil, out bool bRecallMethod)
    {
      bRecallMethod = true;
      switch (eType)
      {
        case BlockMethodType.Arm:
          HandleUnBlock(pMethodData.Node);
          break;

        case BlockMethodType.Disarm:
          HandleDefaultBlock(DefaultBlockMode.Block, pMethodData.Node, null, dtUntil, pMethodData.CauseText, pMethodData.MethodCall);
          break;

        case BlockMethodType.Disable:
          HandleDefaultBlock(DefaultBlockMode.Disable, pMethodData.Node, null, dtUntil, pMethodData.CauseText, pMethodData.MethodCall);
          break;
      }
    }

    /// <summary>
    /// Adds a blocking event this node.
    /// A status update of pEvent will then be blocked, and the value will instead be frozen at it's current status.
    /// When both all added blocking events for this event are unblocked, the current event status will be set to the event status
    /// before it was blocked.
    /// </summary>
    /// <param name="pNode">Node to block</param>
    /// <param name="pEvent">Event that is being blocked</param>
    /// <param name="pBlockEvent">New blocking event</param>
    protected void BlockNodeEvent(Node pNode, Event pEvent, Event pBlockEvent)
    {
      // An event is never blocked by itself. That would freeze the control event that reports the
      // block state.
      if (pEvent == pBlockEvent)
        return;

      if (!m_pBlockStatus.ContainsKey(pNode))
        m_pBlockStatus.Add(pNode, new Dictionary<Event, List<Event>>());

      if (!m_pBlockStatus[pNode].ContainsKey(pEvent))
        m_pBlockStatus[pNode].Add(pEvent, new List<Event>());

      // The current status is read before the block is added and written back right after. The
      // event is thereby frozen at its pre-block value and gets the blocked flag, since
      // SetEventStatus marks it blocked while the block list is non-empty.
      EventStatus pOldEventStatus = m_pAlarmEngine.GetEventStatus(pNode, pEvent, false);
      if (!m_pBlockStatus[pNode][pEvent].Contains(pBlockEvent))
        m_pBlockStatus[pNode][pEvent].Add(pBlockEvent);

      if (pOldEventStatus == null)
        SetEventStatus(new EventStatusParams(pEvent, pNode, pEvent.DefaultValue, false, string.Empty));
      else
      {
        EventStatusParams pEventStatusParams = new EventStatusParams(pEvent, pNode, pOldEventStatus.Status, pOldEventStatus.TestMode, pOldEventStatus.Message, pOldEventStatus.EventTime, false, true, null)
        {
          PersonName = pOldEventStatus.PersonName,
          OperatorPK = pOldEventStatus.OperatorPK,
          UserPK = pOldEventStatus.UserPK
        };
        SetEventStatus(pEventStatusParams);
      }
    }

    /// <summary>
    /// Removes the specfied blockingEvent from the event
    /// </summary>
    /// <param name="pNode">Node to remove block from</param>
    /// <param name="pEvent">Event to remove blocking event from</param>
    /// <param name="pBlockEvent">Blocking event to remove</param>
    protected void UnBlockNodeEvent(Node pNode, Event pEvent, Event pBlockEvent)
    {
      // The status is resent only when the last blocking event is removed, so the stored pre-block
      // value is replayed once with the blocked flag reset. Removing one of several blocks leaves
      // the event frozen.
      bool bWasBlocked = GetBlockStatus(pNode, pEvent).Count > 0;

      if (m_pBlockStatus.ContainsKey(pNode) && m_pBlockStatus[pNode].ContainsKey(pEvent))
        m_pBlockStatus[pNode][pEvent].Remove(pBlockEvent);

      if (GetBlockStatus(pNode, pEvent).Count == 0 && bWasBlocked)
        ResendEventStatus(pEvent, pNode, true);
    }

    /// <summary>
    /// Removes the specified blockingevent from all states of this node
    /// </summary>
    /// <param name="pNode">Node to remove blocking event from</param>
    /// <param name="pBlockEvent">Blocking event to remove</param>
    protected void UnBlockNodeEvent(Node pNode, Event pBlockEvent)
    {
      if (!m_pBlockStatus.ContainsKey(pNode))
        return;

      // This loop enumerates m_pBlockStatus[pNode] while UnBlockNodeEvent removes entries from the
      // inner lists only, never keys from this dictionary.
      foreach (KeyValuePair<Event, List<Event>> pKeyValue in m_pBlockStatus[pNode])
        UnBlockNodeEvent(pNode, pKeyValue.Key, pBlockEvent);
    }

    /// <summary>
    /// Returns true if any event on the node is blocked by the specified blocking event
    /// </summary>
    private bool IsNodeBlockedByEvent(Node pNode, Event pBlockEvent)
    {
      if (!m_pBlockStatus.ContainsKey(pNode))
        return false;

      foreach (KeyValuePair<Event, List<Event>> pKeyValue in m_pBlockStatus[pNode])
        if (pKeyValue.Value.Contains(pBlockEvent))
          return true;

      return false;
    }

    /// <summary>
    /// Clears all blocking events from a node
    /// </summary>
    /// <param name="pNode">Node</param>
    private void ClearBlockStatus(Node pNode)
    {
      m_pBlockStatus.Remove(pNode);
      m_pBlockTimeout.Remove(pNode);
      m_pCustomBlockTimeout.Remove(pNode);
    }

    /// <summary>
    /// Clears all events on all nodes
    /// </summary>
    private void ClearAllBlockStatus()
    {
      m_pBlockStatus.Clear();
      m_pBlockTimeout.Clear();
      m_pCustomBlockTimeout.Clear();
    }

    /// <summary>
    /// Returns the list of blockingevents for this event
    /// </summary>
    protected List<Event> GetBlockStatus(Node pNode, Event pEvent)
    {
      if (m_pBlockStatus.ContainsKey(pNode) && m_pBlockStatus[pNode].ContainsKey(pEvent))
        return m_pBlockStatus[pNode][pEvent];

      return new List<Event>();
    }

    /// <summary>
    /// Returns a list of all events blocked by a certain other events
    /// </summary>
    protected List<Event> GetBlockedEvents(Node pNode, Event pBlockEvent)
    {
      List<Event> pBlockedEvents = new List<Event>();

      if (!m_pBlockStatus.ContainsKey(pNode))
        return pBlockedEvents;

      foreach (KeyValuePair<Event, List<Event>> pKeyValue in m_pBlockStatus[pNode])
        foreach (Event pBlock in pKeyValue.Value)
          if (pBlock == pBlockEvent)
          {
            pBlockedEvents.Add(pKeyValue.Key);
            break;
          }

      return pBlockedEvents;
    }

    /// <summary>
    /// Generates the block state reserved method response for this node
    /// </summary>
    private string GetBlockStatusResponse(Node pNode)
    {
      BlockStatusResponse pResponse = new BlockStatusResponse();
      pResponse.Status = new Dictionary<int, List<int>>();

      //Block methods
      if (m_pBlockStatus.ContainsKey(pNode))
      {
        foreach (KeyValuePair<Event, List<Event>> pKeyValue in m_pBlockStatus[pNode])
        {
          if (pKeyValue.Value.Count == 0)
            continue;

          int iEventPk = pKeyValue.Key.Pk;
          pResponse.Status.Add(iEventPk, new List<int>());

          foreach (Event pBlockEvent in pKeyValue.Value)
            pResponse.Status[iEventPk].Add(pBlockEvent.Pk);
        }
      }

      // HW-block timeout
      if (m_pBlockTimeout.ContainsKey(pNode))
        pResponse.UntilTime = m_pBlockTimeout[pNode];
      else
        pResponse.UntilTime = DateTime.MaxValue;

      // Custom HW-block timeout
      CustomBlockData pData = null;
      m_pCustomBlockTimeout.TryGetValue(pNode, out pData);
      if (pData != null)
        pResponse.HWUntilTime = pData.Until;
      else
        pResponse.HWUntilTime = DateTime.MaxValue;

      return SerializationTools.SerializeObject(pResponse);
    }

    /// <summary>
    /// Blocks all events in arEventsToBlock, and unblocks all events not in the array, using pBlockEvent as blocking event.
    /// pBlockEvent indicates the current status of the blocked events.
    /// </summary>
    /// <param name="pNode">Node to block</param>
    /// <param name="pBlockEvent">Event indicating blocking</param>
    /// <param name="arEventsToBlock">Events to block or else unblock</param>
    protected void BlockAndSetMode(Node pNode, Event pBlockEvent, int iBlockStatus, string strModeText, params Event[] arEventsToBlock)
    {
      List<Event> pBlockedEvents = GetBlockedEvents(pNode, pBlockEvent);

      foreach (Event pEvent in arEventsToBlock)
      {
        BlockNodeEvent(pNode, pEvent, pBlockEvent);
        // Whatever is left in pBlockedEvents after this loop was blocked by pBlockEvent before but
        // is not in the new set. Those events are unblocked below, so the block set ends up
        // exactly equal to arEventsToBlock.
        pBlockedEvents.Remove(pEvent);
      }

      //Unblock remaining blocked events
      foreach (Event pEvent in pBlockedEvents)
        UnBlockNodeEvent(pNode, pEvent, pBlockEvent);

      // Set the blockingmode
      if (arEventsToBlock.Length > 0)
        SetEventStatus(new EventStatusParams(pBlockEvent, pNode, iBlockStatus, false, strModeText));
      else
        SetEventStatus(new EventStatusParams(pBlockEvent, pNode, pBlockEvent.DefaultValue, false, string.Empty));
    }


    /// <summary>
    /// Blocks all events in arEventsToBlock, and unblocks all events not in the array, using pBlockEvent as blocking event.
    /// pBlockEvent indicates the current status of the blocked events.
    /// </summary>
    /// <param name="pNode">Node to block</param>
    /// <param name="pBlockEvent">Event indicating blocking</param>
    /// <param name="arEventsToBlock">Events to block or else unblock</param>
    protected void BlockAndSetMode(Node pNode, Event pBlockEvent, string strModeText, params Event[] arEventsToBlock)
    {
      BlockAndSetMode(pNode, pBlockEvent, 1, strModeText, arEventsToBlock);
    }


    /// <summary>
    /// Unblocks pBlockEvent for all events that are blocked by this event
    /// </summary>
    /// <param name="pNode">Node to unblock</param>
    /// <param name="pBlockEvent">Event indicating blocking</param>
    protected void UnblockAndRemoveMode(Node pNode, Event pBlockEvent)
    {
      SetEventStatus(new EventStatusParams(pBlockEvent, pNode, pBlockEvent.DefaultValue, false, string.Empty));
      UnBlockNodeEvent(pNode, pBlockEvent);
      m_pBlockTimeout.Remove(pNode);
    }

    /// <summary>
    /// Performs the default action for BlockMethods if defined and if dtUntil is in the future etc
    /// </summary>
    /// <param name="eMode">Blockmode (how the block should be performed)</param>
    /// <param name="pNode">Node to block</param>
    /// <param name="pEventPKList">Custom event list to use for block eventmode</param>
    /// <param name="dtUntil">Time to block until</param>
    private void HandleDefaultBlock(DefaultBlockMode eMode, Node pNode, List<int> pEventPKList, DateTime? dtUntil, string userReason, MethodCall methodCall = null)
    {
      // A block whose end time is already past is ignored, and nothing is changed on the node.
      if (dtUntil != null && dtUntil < DateTime.UtcNow)
        return;

      // A given end time replaces any earlier timeout for the node. No end time removes the
      // timeout, so the block stays until it is explicitly unblocked.
      if (dtUntil != null)
        m_pBlockTimeout[pNode] = dtUntil.Value;
      else
        m_pBlockTimeout.Remove(pNode);

      Event pControlEvent = MainDB.Events.GetReservedEvent(ReservedEvent.Blocked);
      string strModeText;
      int iModeStatus;
      switch (eMode)
      {
        case DefaultBlockMode.Block:
          strModeText = Resources.Blocked_Disarmed;
          iModeStatus = 1;
          break;

        case DefaultBlockMode.Disable:
          strModeText = Resources.Blocked_Disabled;
          iModeStatus = 2;
          break;

        case DefaultBlockMode.Custom:
          strModeText = Resources.Blocked_Custom;
          iModeStatus = 3;
          break;

        default:
          return;
      }

      //Add blocktime to modetekst
      if (dtUntil != null)
        strModeText += " " + string.Format(Resources.Blocked_Time, dtUntil.Value.ToLocalTime());

      if (!string.IsNullOrWhiteSpace(userReason))
      {
        strModeText += " - " + userReason;
      }

      // The Blocked control event is set before the per-event blocks. Values: 1 = disarmed, 2 =
      // disabled, 3 = custom. ReservedMethod registrations in ValidateDeviceSetup use these
      // constants as method conditions.
      SetEventStatus(new EventStatusParams(pControlEvent, pNode, iModeStatus, false, strModeText, null)
      {
        MethodCall = methodCall
      });

      foreach (NodeTypeEvent pNodeTypeEvent in pNode.NodeType.NodeTypeEvents)
      {
        bool bShouldBlock;
        switch (eMode)
        {
          case DefaultBlockMode.Block:
            bShouldBlock = ((int)pNodeTypeEvent.Event.EventFlags & (int)EventFlags.DefaultBlockable) > 0;
            break;

          case DefaultBlockMode.Disable:
            // Disable blocks every event of the node type except the Blocked control event itself,
            // so the block state stays visible.
            bShouldBlock = pNodeTypeEvent.Event != pControlEvent;
            break;

          case DefaultBlockMode.Custom:
            // In Custom mode pEventPKList must not be null. The only caller in this class passes a
            // non-empty list.
            bShouldBlock = pEventPKList.Contains(pNodeTypeEvent.Event.Pk);
            break;

          default:
            return;
        }

        if (bShouldBlock)
          BlockNodeEvent(pNode, pNodeTypeEvent.Event, pControlEvent);
        else
          UnBlockNodeEvent(pNode, pNodeTypeEvent.Event, pControlEvent);
      }
    }

    /// <summary>
    /// Prepares the HWBlock method with default settings with arm method "EnableNormal" and block events as normal disarm/disable events
    /// </summary>
    protected void HWBlockPrepare(BlockMethodType eType, Node pNode, DateTime? dtUntil, string commandReason = "")
    {
      Event pDisarmedEvent = MainDB.Events.GetReservedEvent(ReservedEvent.Disarmed);
      Event pDisabledEvent = MainDB.Events.GetReservedEvent(ReservedEvent.Disabled);
      Method pArmMethod = MainDB.Methods.GetReservedMethod(ReservedMethod.EnableNormal);
      HWBlockPrepare(eType, pNode, pArmMethod, dtUntil, pDisarmedEvent, pDisabledEvent, commandReason);
    }

    /// <summary>
    /// Method which handles the HWBlock call from a plugin, prepare section.
    /// No physical HW commands should be performed before this method is called.
    /// This code saves the timeout and puts it into a pending status which is set to false once the device has confirmed
    /// that the blocking event status is set.
    /// note: Use eType for parameter pBlockEvent in UnBlock call (HWBlock must be before).
    /// </summary>
    /// <param name="eType">Type of HWBlockCommand sent from the plugin to handle</param>
    /// <param name="pNode">Blocked node</param>
    /// <param name="pArmMethod">Method to use to arm device</param>
    /// <param name="dtUntil">Time to block until</param>
    /// <param name="pDisarmedEvent">Event to use at disarm</param>
    /// <param name="pDisabledEvent">Event to use at disable</param>
    /// <param name="commandReason">Reason defined by user bhind this command</param>
    protected void HWBlockPrepare(BlockMethodType eType, Node pNode, Method pArmMethod, DateTime? dtUntil, Event pDisarmedEvent, Event pDisabledEvent, string commandReason)
    {
      Event pBlockEvent = null;
      switch (eType)
      {
        case BlockMethodType.Disarm:
          pBlockEvent = pDisarmedEvent;
          break;

        case BlockMethodType.Disable:
          pBlockEvent = pDisabledEvent;
          break;
      }
      HWBlockPrepare(eType == BlockMethodType.Arm, pNode, pArmMethod, dtUntil, pBlockEvent, commandReason);
    }

    /// <summary>
    /// Method which handles the HWBlock call from a plugin, prepare section.
    /// </summary>
    /// <param name="bArm">If true modes on all events is set to false and block state is assumed cleared</param>
    /// <param name="pNode">Blocked node</param>
    /// <param name="pArmMethod">Method to use to arm device</param>
    /// <param name="dtUntil">Time to block until</param>
    /// <param name="pBlockEvent">Event for current state</param>
    /// <param name="commandReason">Reason defined by user bhind this command</param>
    protected void HWBlockPrepare(bool bArm, Node pNode, Method pArmMethod, DateTime? dtUntil, Event pBlockEvent, string commandReason)
    {
      if (!bArm)
      {
        // Non-zero status reads as true, meaning the block is active.
        bool pStatus        = Convert.ToBoolean(GetEventStatus(pBlockEvent, pNode));
        bool pNewStatus     = !bArm;
        // A status is only written when the block event already reads the new state. For a disarm,
        // pNewStatus is always true, so bNeedStatusSet is true only when the event already reads
        // true. Otherwise the status is left for the device to confirm through HWBlock(bool, ...).
        bool bNeedStatusSet = pStatus == pNewStatus;

        CustomBlockData pData = null;
        if (dtUntil != null)
        {
          if (!m_pCustomBlockTimeout.TryGetValue(pNode, out pData))
          {
            pData = new CustomBlockData(dtUntil.Value, pArmMethod);
            // A freshly created entry is marked confirmed at once when the event already shows the
            // block state. No confirmation will arrive for a state that did not change, and a
            // pending entry would otherwise be dropped by CheckBlockTimeout after one minute.
            if (bNeedStatusSet)
              pData.Pending = false;
          }

          // An existing entry keeps its Created time and Pending flag and only gets the new end
          // time. Repeating a disarm therefore extends the block without restarting the one-minute
          // confirmation window.
          pData.Until                   = dtUntil.Value;
          m_pCustomBlockTimeout[pNode]  = pData;
        }

        if (bNeedStatusSet)
          SetEventStatus(new EventStatusParams(pBlockEvent, pNode, !bArm, false, GetHWBlockModeText(pData, null, commandReason)));

        // With no end time the node gets no timeout entry at all, so an older timed block for this
        // node is forgotten and no arm method will be sent for it.
        if (pData == null)
          m_pCustomBlockTimeout.Remove(pNode);
      }
      else
        m_pCustomBlockTimeout.Remove(pNode);
    }


    /// <summary>
    /// Default handler for blocking events.
    /// </summary>
    public void HWBlock(BlockMethodType eType, Node pNode, bool bDisarm = true, bool bDisable = true, string strControlEventText = null, string strBlockEventText = null)
    {
      Event pControllingEvent = MainDB.Events.GetReservedEvent(ReservedEvent.Blocked);
      Event pDisarmedEvent = null;
      if (bDisarm)
        pDisarmedEvent = MainDB.Events.GetReservedEvent(ReservedEvent.Disarmed);
      Event pDisabledEvent = null;
      if (bDisable)
        pDisabledEvent = MainDB.Events.GetReservedEvent(ReservedEvent.Disabled);

      HWBlock(eType, pNode, pControllingEvent, pDisarmedEvent, pDisabledEvent, strControlEventText, strBlockEventText);
    }


    /// <summary>
    /// Default handler for blocking events.
    /// </summary>
    public void HWBlock(BlockMethodType eType, Node pNode, Event pControllingEvent, Event pDisarmedEvent, Event pDisabledEvent, string strControlEventText = null, string strBlockEventText = null)
    {
      int iNewModeState = 0;
      bool bArm = false;
      Event pActiveBlock = null;
      List<Event> blockList = new List<Event>();

      switch (eType)
      {
        case BlockMethodType.Arm:
          bArm = true;
          pActiveBlock = null;
          if (pDisarmedEvent != null)
            blockList.Add(pDisarmedEvent);
          if (pDisabledEvent != null)
            blockList.Add(pDisabledEvent);
          iNewModeState = 0;
          break;

        case BlockMethodType.Disarm:
          bArm = false;
          pActiveBlock = pDisarmedEvent;
          if (pDisabledEvent != null)
            blockList.Add(pDisabledEvent);
          iNewModeState = 1;
          break;

        case BlockMethodType.Disable:
          bArm = false;
          pActiveBlock = pDisabledEvent;
          if (pDisarmedEvent != null)
            blockList.Add(pDisarmedEvent);
          iNewModeState = 2;
          break;

        default:
          return;
      }
      HWBlock(bArm, pNode, pControllingEvent, iNewModeState, pActiveBlock, strControlEventText, strBlockEventText, blockList.ToArray());
    }

    /// <summary>
    /// Method which handles the HWBlock call from a plugin, done when device confirms state change
    /// </summary>
    /// <param name="bArm">Boolean indicating if the node is armed</param>
    /// <param name="pNode">Node which has finished the command</param>
    /// <param name="iControlingEventStatus">Status to set on other event</param>
    /// <param name="pActiveBlockEvent">Event to use as block state event for the other modes</param>
    /// <param name="strControlEventText">Text to fill on other modes</param>
    /// <param name="strBlockEventText">Text to fill on new mode</param>
    /// <param name="pOtherBlockEvents">Events to set to off</param>
    public void HWBlock(bool bArm, Node pNode, Event pControllingEvent, int iControlingEventStatus, Event pActiveBlockEvent, string strControlEventText, string strBlockEventText, params Event[] pOtherBlockEvents)
    {
      if (string.IsNullOrEmpty(strControlEventText) && pActiveBlockEvent != null)
        strControlEventText = pActiveBlockEvent.Name;
      if (string.IsNullOrEmpty(strControlEventText))
        strControlEventText = string.Empty;

      // Arming drops the timeout entry first, so pData stays null below and no "blocked until"
      // text is added to the event message.
      if (bArm)
        m_pCustomBlockTimeout.Remove(pNode);

      CustomBlockData pData = null;
      // Any timeout entry still present for this node is now confirmed by the device. Clearing
      // Pending keeps CheckBlockTimeout from dropping it after one minute, and lets it send the
      // arm method when Until passes.
      if (m_pCustomBlockTimeout.TryGetValue(pNode, out pData))
        pData.Pending = false;

      if (pActiveBlockEvent != null)
        SetEventStatus(new EventStatusParams(pActiveBlockEvent, pNode, !bArm, false, GetHWBlockModeText(pData, strBlockEventText, "")));
      foreach (Event pBlock in pOtherBlockEvents)
        SetEventStatus(new EventStatusParams(pBlock, pNode, pBlock.DefaultValue, false, string.Empty));
      if (pControllingEvent != null)
        SetEventStatus(new EventStatusParams(pControllingEvent, pNode, iControlingEventStatus, false, strControlEventText));
    }


    /// <summary>
    /// Prepares message text to set on active block state event.
    /// </summary>
    /// <param name="pData">Block data containing timeout</param>
    /// <param name="strModeText">extra textdata</param>
    /// <returns></returns>
    private string GetHWBlockModeText(CustomBlockData pData, string strModeText = null, string commandReason = "")
    {
      if (strModeText == null)
        strModeText = string.Empty;
      if (pData != null)
      {
        // The end time is appended to any given text, and the user reason comes last after " - ".
        if (string.IsNullOrEmpty(strModeText))
          strModeText = string.Format(Resources.Blocked_Time, pData.Until.ToLocalTime());
        else
          strModeText = string.Format("{0} {1}", strModeText, string.Format(Resources.Blocked_Time, pData.Until.ToLocalTime()));
      }
      if(!string.IsNullOrEmpty(commandReason))
        strModeText = strModeText + (string.IsNullOrEmpty(strModeText) ? "" : " - ") + commandReason;

      return strModeText;
    }

    /// <summary>
    /// Unblock the node
    /// </summary>
    /// <param name="pNode">Node to unblock</param>
    private void HandleUnBlock(Node pNode)
    {
      Event pEvent = MainDB.Events.GetReservedEvent(ReservedEvent.Blocked);
      SetEventStatus(new EventStatusParams(pEvent, pNode, pEvent.DefaultValue, false, string.Empty));
      UnBlockNodeEvent(pNode, pEvent);
      m_pBlockTimeout.Remove(pNode);
    }

    /// <summary>
    /// Search the given node for any blocking events and block itself by them
    /// </summary>
    /// <param name="pNode"></param>
    protected virtual void HandleSystemBlock(Node pNode)
    {
      Event pSystemStatus = MainDB.Events.GetReservedEvent(ReservedEvent.SubSystemStatus);

      bool bHasBlockEvents = false;
      foreach (NodeTypeEvent pNodeTypeEvent in pNode.NodeType.NodeTypeEvents.NotDeleted())
      {
        bHasBlockEvents = true;

        //If the event blocks the node, track it
        if (((int)pNodeTypeEvent.Event.EventFlags & (int)EventFlags.DefaultBlockable) != 0)
          BlockNodeEvent(pNode, pNodeTypeEvent.Event, pSystemStatus);
      }
      if (bHasBlockEvents)
        SetEventStatus(new EventStatusParams(pSystemStatus, pNode, true, false, string.Empty));
    }

    /// <summary>
    /// Performs reverse action from HandleSystemBlock(), setting event back to default and resetting blocks
    /// </summary>
    protected virtual void HandleSystemUnBlock(Node pNode)
    {
      Event pSystemStatus = MainDB.Events.GetReservedEvent(ReservedEvent.SubSystemStatus);
      if (pNode.NodeType.NodeTypeEvents.NotDeleted().Any())
        SetEventStatus(new EventStatusParams(pSystemStatus, pNode, pSystemStatus.DefaultValue, false, string.Empty));
      UnBlockNodeEvent(pNode, pSystemStatus);
    }

    /// <summary>
    /// Unblock nodes whose block timeouts has timed out
    /// </summary>
    protected void CheckBlockTimeout()
    {
      // Times are compared in UTC, because m_pBlockTimeout and CustomBlockData hold UTC values.
      DateTime Now = DateTime.UtcNow;

      // Normal timeouts
      List<Node> pUnblocks = new List<Node>();
      // Expired nodes are collected before HandleUnBlock runs, because HandleUnBlock removes
      // entries from m_pBlockTimeout and that would break this enumeration.
      foreach (KeyValuePair<Node, DateTime> pKeyValue in m_pBlockTimeout)
        if (pKeyValue.Value < Now)
          pUnblocks.Add(pKeyValue.Key);

      foreach (Node pNode in pUnblocks)
        HandleUnBlock(pNode);

      // Custom timeouts
      pUnblocks.Clear();
      foreach (KeyValuePair<Node, CustomBlockData> pKeyValue in m_pCustomBlockTimeout)
        if ((pKeyValue.Value.Until < Now) || (pKeyValue.Value.Pending && (Now - pKeyValue.Value.Created).TotalMinutes > 1)) // timeout or pending for more then 1 min
        {
          pUnblocks.Add(pKeyValue.Key);

          // we expect the HWArm method to rearm the pData.Created when it is sent the block command.  If not send it now as it could take a long time for it to time-out
          if (!pKeyValue.Value.Pending)
            MainDB.MethodCallTools.MakeMethodCall(pKeyValue.Key, pKeyValue.Value.ArmMethod, null, 0, MethodCallLogType.None, null);
        }

      foreach (Node pNode in pUnblocks)
        m_pCustomBlockTimeout.Remove(pNode);
    }

        #endregion

    #region OnAction

    /// <summary>
    /// Track term changes
    /// </summary>

    private void OnTermTemplateConfigAction(TermTemplateConfig pObject, DatabaseAction eAction)
    {
      // Only configs of this device's own term template mark the cache for rebuild.
      if (pObject.TermTemplate == DeviceObject.TermTemplate) // This devices template changed
        m_bTermTemplateCacheRebuildNeeded = true;
    }

    /// <summary>
    /// Holds information about terms changes between history changes
    /// </summary>

    private class TermChangeInfo
    {
      public Node Node { get; set; }
      public int Event_fk { get; set; }
      public int? Exp_fk { get; set; }
      public int IncDelay { get; set; }
      public int DecDelay { get; set; }
      public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// Handle terms changes
    /// </summary>
    private void HandleTermChange(long fromVersion)
    {
      Event pUndef = MainDB.Events.GetReservedEvent(ReservedEvent.Undefined);

      // Select new terms which are not pUndef with nodes belonging to this device
      var pChangedTerms = from t in MainDB.Terms
                          join n in MainDB.Nodes on t.Node equals n
                          where (t.Version > fromVersion)
                             && (n.Device == DeviceObject)
                             && (t.Event_fk != pUndef.Pk)
                          select new TermChangeInfo
                          {
                            Node      = n,
                            Event_fk  = t.Event_fk,
                            Exp_fk    = t.Expression_fk,
                            IncDelay  = t.IncDelay,
                            DecDelay  = t.DecDelay,
                            IsDeleted = t.IsDeleted
                          };
      foreach (TermChangeInfo pChange in pChangedTerms)
      {
        Event pEvent = MainDB.Events.FindEntityById(pChange.Event_fk, false);

        if (!(pChange.IsDeleted))
        {
          // If event is uninitialized and the event is internal
          if (!HasEventStatus(pEvent, pChange.Node))
          {
            // A new communication event with no cached status on a node that is still syncing
            // is skipped; the remaining changed terms in this batch are still handled.
            if (((pEvent.EventFlags & EventFlags.ComError) == EventFlags.ComError) && IsNodeSyncing(pChange.Node))
            {
              // Presumably a new COM event, assume it to be off until sync has ended
              continue;
            }
          }

          // Use a simple delay timer for terms without expressions
          if (pChange.Exp_fk == null)
            m_pAlarmEngine.UpdateDelay(pChange.Node, pEvent, pChange.IncDelay, pChange.DecDelay);

          // Resend status to allow new expressions to do a full evaluation
          ResendEventStatus(pEvent, pChange.Node, false);
        }
        else
          m_pAlarmEngine.RemoveDelay(pChange.Node, pEvent);
      }
    }

    /// <summary>
    /// Handle all changes in one database batch
    /// </summary>
    private void MainDB_OnDbBatchEnd(long fromVersion, long MaxVersion)
    {
      if (m_bTermChanged)
      {
        // The batch start version is used rather than fromVersion, so every term changed anywhere
        // in the history batch is picked up.
        HandleTermChange(MainDB.HistoryBatchStartVersion);
        m_bTermChanged = false;
      }

      // Parameter changes gathered by OnNodeParamAction during the batch are delivered once per
      // node here, with all changed DescIDs together. Nodes whose parent is deleted are skipped.
      // Subscriber exceptions are reported through OnUnhandledException so they do not abort the
      // rest of the batch.
      if (m_pChangedNodeParams != null)
      {
        foreach (KeyValuePair<Node, List<int>> pParamChange in m_pChangedNodeParams)
        {
          if (!pParamChange.Key.IsDeleted)
          {
            if (pParamChange.Key.Parent == null || !pParamChange.Key.Parent.IsDeleted)
            {
              HandleOnNodeConfigAction(pParamChange.Key, pParamChange.Value);
              if (OnNodeConfigEvent != null)
              {
                try
                {
                  OnNodeConfigEvent(pParamChange.Key, pParamChange.Value);
                }
                catch (Exception e)
                {
                  OnUnhandledException(e);
                }
              }
            }
          }
        }

        // The dictionary is reset after delivery. OnNodeParamAction recreates it on the next
        // change.
        m_pChangedNodeParams = null;
      }
    }

    protected override List<string> GetLoggingScope()
    {
      List<string> loggersScope = new List<string>();
      if (DeviceObject == null)
      {
        // Device is not started - We don't know the deviceObject name, so we have to use deviceTypeObject name
        loggersScope.Add(GetDeviceTypeName());
        return loggersScope;
      }
      return loggersScope;
    }

    protected override string GetLoggingCategory()
    {
      if (DeviceObject != null)
      {
        return RootNode.Name;
      }

      return $"[{Solrovia.Unison.Common.Logging.UnisonLogCategory.LaunchWrapper.ToString()}]";
    }

    protected override bool LogToFile
    {
      get
      {
        return DeviceObject?.DebugToFile ?? false;
      }
      set
      {
      }
    }

    protected override global::Microsoft.Extensions.Logging.LogLevel LogLevel
    {
      get => DeviceObject?.DebugLevel.ToLogLevel() ?? Microsoft.Extensions.Logging.LogLevel.Trace;
      set { }
    }

    /// <summary>
    /// Invalidate current daytype on specialday changes
    /// </summary>
    private void OnSpecialDayAction(SpecialDay pObject, DatabaseAction eAction)
    {
      m_dtLastActiveDayCheck = DateTime.MinValue;
    }

    private void Devices_OnObjectAction(Device pObject, DatabaseAction eAction)
    {
      if (pObject == DeviceObject) // This devices row changed
        m_bTermTemplateCacheRebuildNeeded = true;
    }

    /// <summary>
    /// Handle node changes
    /// </summary>
    private void OnNodeAction(Node pObject, DatabaseAction eAction)
    {
      if (pObject.Device != DeviceObject)
        return;

      DebugLog(string.Format("Received node action on {0} ({1})", pObject.Name, eAction), DebugLevel.Trace);

      // Init new nodes
      bool bInitNeeded = false;
      // A node that has not been initialized is initialized on any insert or update. bInitNeeded
      // is then passed to StartNode as bSkipMethodCalls.
      if (!pObject.Init && eAction != DatabaseAction.Delete)
      {
        InitNode(pObject, false);
        bInitNeeded = true;
      }


      // Restart nodes on enable
      if (eAction == DatabaseAction.Insert || eAction == DatabaseAction.Update)
        if (pObject.Enabled)
          StartNode(pObject, true, false, bInitNeeded, false, false);


      // Stop nodes on disable
      if (eAction == DatabaseAction.Delete || !pObject.Enabled)
        StopNode(pObject);


      // End process on root delete
      if (eAction == DatabaseAction.Delete && pObject == RootNode)
      {
        DebugLog("Root deleted. Quitting...", DebugLevel.Info);
        Quit();
      }

      // Every node action of this device refreshes the subscriber ping.
      MainDB.SubscriberTools.PingSubscriber(SubscriberObject, false);
    }

    /// <summary>
    /// Handle node changes
    /// </summary>
    private void OnNodeParamAction(NodeParam pObject, DatabaseAction eAction)
    {
      Node pNode = pObject.Node;

      if (pNode == null || pNode.Device != DeviceObject)
        return;


      if (m_pChangedNodeParams == null)
        m_pChangedNodeParams = new Dictionary<Node, List<int>>();

      if (!m_pChangedNodeParams.ContainsKey(pNode))
        m_pChangedNodeParams.Add(pNode, new List<int>());

      // Several changes to the same parameter in one batch add its DescID more than once.
      m_pChangedNodeParams[pNode].Add(pObject.NodeTypeParamDesc.DescID);
    }

    #endregion

    #region DeviceThread

    /// <summary>
    /// Create instance, setup log
    /// </summary>
    protected BaseDevice()
      : base(null)
    {
      m_pStartedNodes         = new Dictionary<int, Node>();
      NoStartNodeList         = new List<Node>();
      m_bCheckMaintenance     = true;
    }
    private void CheckMaintenance()
    {
      if (!m_bCheckMaintenance)
        return;

      DebugLog("Checking if Unison Database is in Maintenance Mode...", DebugLevel.Info);
      // Any non-empty MaintenanceMode value stops the device. The flag stays set when this throws,
      // so every later call checks again.
      if (!String.IsNullOrEmpty(MainDB.MaintenanceMode))
      {
        DebugLog("Unison Database is in Maintenance Mode - Aborting...", DebugLevel.Error);
        Quit();
        throw new EMaintenanceMode(MainDB.MaintenanceMode);
      }
      m_bCheckMaintenance = false;
      DebugLog("Unison Database Maintenance Mode check OK", DebugLevel.Info);
    }

    /// <summary>
    /// Check for new methodcalls
    /// </summary>
    protected void CheckMethodCalls()
    {
      CheckMaintenance();

      try
      {
        MainDB.MethodCallTools.CheckMethodCalls(DeviceObject);
      }
      catch (Exception e)
      {
        DebugLog(String.Format("CheckMethodCalls: {0}", e.Message), DebugLevel.Error);
        m_bCheckMaintenance = true;
        // This second check usually throws EMaintenanceMode when the database is in maintenance
        // mode. If it does not throw, the original exception is rethrown.
        CheckMaintenance(); // Fails in most cases here, since SP fails if Maintenance Mode
        throw;
      }
    }

    /// <summary>
    /// Check for neo event delays
    /// </summary>
    protected void CheckEventDelayTimers()
    {
      m_pAlarmEngine.CheckDelayTimers();
    }

    /// <summary>
    /// Handle OnHistoryStart
    /// </summary>
    protected override void OnStartThread()
    {
      // Subscribe to WELNETECDeviceType unhandled events
      m_pAlarmEngine              = new AlarmEngine(MainDB);
      m_pAlarmEngine.OnEventStatusSent += OnEventStatusSent;
      m_pBlockStatus              = new Dictionary<Node, Dictionary<Event, List<Event>>>();

      // Add minor timers - NOTE! Do not use timers lower then 250ms, there are issues at low timer rate in net 2.0!
      AddTimer(CheckMethodCalls, 1100);
      AddTimer(CheckBlockTimeout, 900);
      AddTimer(CheckEventDelayTimers, 300);
      AddTimer(SendAutomaticMethodProgress, 5000);
      AddTimer(CheckLicense, 3600000); // check every 60 min
      AddTimer(CleanOldLogs, 20 * 1000); // check every 20 seconds
      AddTimer(PingDevice, 60 * 1000); // Ping device every minute
      // The ping period is half the subscriber's ping timeout, because PingTimeoutSeconds * 500 ms
      // equals timeout / 2 seconds. A timeout of 60 s gives a 30000 ms timer, so at least one ping
      // lands inside every timeout window even if one tick runs late.
      AddTimer(PingSubscriber, (int)SubscriberObject.PingTimeoutSeconds * 500);

      // Subscribe to db changes
      MainDB.Nodes.OnObjectAction              += OnNodeAction;
      MainDB.NodeParams.OnObjectAction         += OnNodeParamAction;
      MainDB.SpecialDays.OnObjectAction        += OnSpecialDayAction;
      MainDB.TermTemplateConfigs.OnObjectAction += OnTermTemplateConfigAction;
      MainDB.Devices.OnObjectAction            += Devices_OnObjectAction;
      MainDB.OnDbBatchEnd                      += MainDB_OnDbBatchEnd;
      MainDB.OnDbNotify                        += MainDB_OnDbNotify;
      MainDB.DeviceTypeResources.OnObjectAction += OnDeviceTypeResourceAction;

      // Ping devicerow and initialize subscriber
      bool bSubNeedsInit = false;
      try
      {
        MainDB.SubscriberTools.InitSubscriberStatus(SubscriberObject, false);
      }
      catch (EHistoryUnsyncronized)
      {
        bSubNeedsInit = true;
        DebugLog("DB History is unsyncronized - Resetting Subcriber", DebugLevel.Warning);
        MainDB.SubscriberTools.InitSubscriberStatus(SubscriberObject, true);
      }

      // Enable db history syncing
      MainDB.EnableHistory(SubscriberObject, true, SynchronizationContext.Current, false);
      MethodEventOperatorHandler = new MethodEventOperator(MainDB, DeviceObject);

      // Initialize Device properties
      OnInitDevice();

      // Client wants to know about unsyncronized history
      if (bSubNeedsInit)
      {
        DebugLog("Calling OnHistoryUnsyncronized()", DebugLevel.Trace);
        OnHistoryUnsyncronized();
      }

      // Init and start the rootnode
      if (!RootNode.Enabled)
        BeginSync();

      InitNodes();

      StartNode(RootNode);

      // The license is checked once right after start. After that the hourly timer takes over.
      CheckLicense();

      DebugLog("OnStartThread() done", DebugLevel.Trace);
    }

    /// <summary>
    /// Logs license updates
    /// </summary>
    private void OnDeviceTypeResourceAction(DeviceTypeResource deviceTypeResource, DatabaseAction action)
    {
      if (deviceTypeResource.Name == "License")
      {
        var license = WELNETEC.Licensing.UnisonLicensingTools.GetLicense(MainDB);
        var serverIds = license.ServerIDs.Select(serverId => serverId.SignatureString).ToList();
        string serverIdsString = serverIds.Any() ? string.Join(",", serverIds) : string.Empty;
        DebugTools.DebugTools.DebugLog(DebugLevel.Trace, $"License was updated! Licensed product version: {license.ProductVersion}, server ids: {serverIdsString}");
      }
    }

    /// <summary>
    /// Notify about DB changes
    /// </summary>
    private void MainDB_OnDbNotify(string tableName, long startVersion, long safeStopVersion)
    {
      if (tableName == MainDB.DeviceTypeResources.TableName)
      {
        UnisonLicensingTools.ClearLicenseCache();
      }
      else if (tableName == MainDB.PresenceZoneMembers.TableName)
      {
        m_pPresenceZoneMembers = null;
      }
      else if (tableName == MainDB.Terms.TableName)
      {
        m_bTermChanged = true;
      }
    }

    /// <summary>
    /// Called periodically from main loop to do default work, as well as calling DeviceLoop for device specific work
    /// </summary>
    protected override void MainLoop()
    {
      DeviceLoop();
    }

    /// <summary>
    /// Termination, cleanup, close DB etc
    /// </summary>
    protected override void OnTerminateThread()
    {
      // OnStopDevice subscribers run before the database connections are disposed.
      OnTerminateDevice();

      if (OnStopDevice != null)
        OnStopDevice();

      if (MainDB != null)
        MainDB.Dispose();
      MainDB = null;

      if (LogDB != null)
        LogDB.Dispose();
      LogDB = null;
    }

    /// <summary>
    /// Unhandled Exception eventhandler
    /// </summary>
    protected override void OnUnhandledException(Exception ex, [CallerMemberName] string memberName = "")
    {
      base.OnUnhandledException(ex, memberName);

      try
      {
        //Fail alarm handling
        if ((DateTime.UtcNow - m_dtLastUnhandledException).TotalSeconds < 5) //Less then 5 seconds ago, assume repeted failure
        {
          m_iExceptionCounter++;
          if (m_iExceptionCounter > 10) //Too many
          {
            Quit();
            DebugLog(string.Format("Too many unhandled errors ({0})! - Restarting Device.", m_iExceptionCounter), DebugLevel.Error);
          }
          else                        //Few, maybe DB down, add sleeptime before resume
          {
            DebugLog(string.Format("Repeated unhandled errors ({0})! - Sleeping...", m_iExceptionCounter), DebugLevel.Error);
            Thread.Sleep(m_iExceptionCounter * 2000);
          }
        }
        else
          m_iExceptionCounter = 0;
        // The time is stamped after the sleep, so the next 5-second window starts when the device
        // resumes.
        m_dtLastUnhandledException = DateTime.UtcNow;

        // Tell the system we have an error in this device, but do not block it or any other nodes
        SetEventStatus(new EventStatusParams(ReservedEvent.DeviceSystemStatus, RootNode, true, false, ex.ToString()));
        SetEventStatus(new EventStatusParams(ReservedEvent.DeviceSystemStatus, RootNode, false, false, string.Empty));

      }
      catch (Exception e)
      {
        // Failures inside this handler, such as a database that is down, are only passed to the
        // base handler, so they cannot recurse into this method.
        base.OnUnhandledException(e, "OnUnhandledException");
      }
    }
    #endregion

    #region Device control

    /// <summary>
    /// Init all non-inited nodes in this device
    /// </summary>
    protected void InitNodes()
    {
      // Fetch new nodes on this device which has not been inited earlier
      foreach (Node pNode in MainDB.Nodes.Where(n => n.Init == false && n.Device == DeviceObject))
        InitNode(pNode, true);
      // One submit covers every node initialized in the loop.
      MainDB.SubmitChanges();
    }

    /// <summary>
    /// Get termtemplate for the given event,nodetype pair, with caching and cache invalidation if needed
    /// </summary>
    /// <param name="iEventPK"></param>
    /// <param name="iNodeTypePK"></param>
    /// <returns></returns>
    private TermTemplateConfig GetTermTemplateConfig(int iEventPK, int iNodeTypePK)
    {
      // Changes to this device's template or row set the rebuild flag. The flag is never reset, so
      // once set, every lookup rebuilds the cache.
      if ((m_pTermTemplateConfigCache == null) || m_bTermTemplateCacheRebuildNeeded)
        RebuildTermConfigCache();

      Dictionary<int, TermTemplateConfig> configByNodeType = null;
      m_pTermTemplateConfigCache.TryGetValue(iEventPK, out configByNodeType);
      if (configByNodeType == null) return null;

      TermTemplateConfig pConfig = null;
      configByNodeType.TryGetValue(iNodeTypePK, out pConfig);
      return pConfig;
    }

    /// <summary>
    /// Rebuild term config cache
    /// </summary>
    private void RebuildTermConfigCache()
    {
      m_pTermTemplateConfigCache = new Dictionary<int, Dictionary<int, TermTemplateConfig>>();
      foreach (TermTemplateConfig pConfig in MainDB.TermTemplateConfigs.Where(c => (c.TermTemplate == DeviceObject.TermTemplate) && (c.IsDeleted == false)))
      {
        Dictionary<int, TermTemplateConfig> configByNodeType = null;
        m_pTermTemplateConfigCache.TryGetValue(pConfig.Event_fk, out configByNodeType);
        if (configByNodeType == null)
        {
          configByNodeType = new Dictionary<int, TermTemplateConfig>();
          m_pTermTemplateConfigCache.Add(pConfig.Event_fk, configByNodeType);
        }

        // When several configs share an event and node type, the last one read wins.
        configByNodeType[pConfig.NodeType_fk] = pConfig;
      }
    }

    /// <summary>
    /// Creates the missing terms of the node's events from this device's term template. Returns
    /// the node's existing terms of events that the template does not configure.
    /// </summary>
    private IEnumerable<Term> SetupAlarmTerms(Node pNode)
    {
      List<Term> pTerms = MainDB.Terms.Where(t => t.Node_fk == pNode.Pk && t.Expression_fk == null && !t.IsDeleted).ToList();
      List<Term> pUndefinedTerms = new List<Term>();
      foreach (NodeTypeEvent pNodeTypeEvent in MainDB.NodeTypeEvents.Where(e => e.NodeType_fk == pNode.NodeType_fk && !e.IsDeleted).ToList())
      {
        Term pTerm = pTerms.FirstOrDefault(t => t.Event_fk == pNodeTypeEvent.Event_fk);
        TermTemplateConfig pConfig = GetTermTemplateConfig(pNodeTypeEvent.Event_fk, pNode.NodeType_fk);
        if (pConfig == null)
        {
          if (pTerm != null)
            pUndefinedTerms.Add(pTerm);
          continue;
        }
        if (pTerm != null)
          continue;

        pTerm = new Term();
        pTerm.Node           = pNode;
        pTerm.Event          = pNodeTypeEvent.Event;
        pTerm.AlarmType      = pConfig.AlarmType;
        pTerm.Comparator     = pConfig.Comparator;
        pTerm.Constant       = pConfig.Constant;
        pTerm.DecDelay       = pConfig.DecDelay;
        pTerm.IncDelay       = pConfig.IncDelay;
        pTerm.Log            = pConfig.Log;
        pTerm.ShowInGraphics = pConfig.ShowInGraphics;
        pTerm.ShowInMap      = pConfig.ShowInMap;
        pTerm.Priority       = pConfig.Priority;
        pTerm.SymbolID       = pConfig.SymbolID;
        MainDB.Terms.InsertOnSubmit(pTerm);
      }
      return pUndefinedTerms;
    }

    /// <summary>
    /// Gives the node a term for every control event its node type's methods are bound to, with
    /// the method's comparator and constant, unless the node already has one among its terms that
    /// no template configures.
    /// </summary>
    private void SetupControlEventTerms(Node pNode, IEnumerable<Term> pUndefinedTerms)
    {
      foreach (NodeTypeMethod pNodeTypeMethod in MainDB.NodeTypeMethods.Where(m => m.NodeType_fk == pNode.NodeType_fk && m.ControlEvent_fk != null && !m.IsDeleted).ToList())
      {
        if (pUndefinedTerms.Any(t => t.Event_fk == pNodeTypeMethod.ControlEvent_fk))
          continue;
        if (GetTermTemplateConfig(pNodeTypeMethod.ControlEvent_fk.Value, pNode.NodeType_fk) != null)
          continue;

        Term pTerm = new Term();
        pTerm.Node       = pNode;
        pTerm.Event      = pNodeTypeMethod.ControlEvent;
        pTerm.Comparator = pNodeTypeMethod.Comparator;
        pTerm.Constant   = pNodeTypeMethod.Constant;
        MainDB.Terms.InsertOnSubmit(pTerm);
        pUndefinedTerms = pUndefinedTerms.Concat(new[] { pTerm });
      }
    }

    /// <summary>
    /// Finds the first node below pParent whose parameter eDescID holds strValue, whatever its
    /// node type of this device.
    /// </summary>
    protected Node FindAnyNodeByPPageData(Node pParent, bool bRecursive, Enum eDescID, string strValue)
    {
      int iDescID = Tools.GetEnumValue(eDescID);
      NodeTypeParamDesc[] pDescs = MainDB.NodeTypeParamDescs.Where(d => d.DescID == iDescID && d.NodeType.DeviceType_fk == DeviceTypeObject.Pk && !d.IsDeleted).ToArray();
      return MainDB.Nodes.FindNodesByPPageData(pParent, bRecursive, strValue, pDescs).Where(n => !n.IsDeleted).FirstOrDefault();
    }

    /// <summary>
    /// Initializes a node, applying term templates to all node events defined for the node
    /// </summary>
    /// <param name="pNode">The node to initialize</param>
    internal void InitNode(Node pNode, bool bInBatch)
    {
      if (!pNode.Enabled)
        return;

      if (pNode.IsDeleted)
        return;

      if (pNode.Parent != null && pNode.Parent.IsDeleted)
        return;

      DebugLog(string.Format("Init node {0}", pNode.Name), DebugLevel.Trace);

      // Allow device code to do initialization
      HandleOnInitNode(pNode, bInBatch);

      // Setup the alarm terms for this node
      IEnumerable<Term> undefinedTerms = SetupAlarmTerms(pNode);

      // Setup the links from Control Events to mode Events
      SetupControlEventTerms(pNode, undefinedTerms);

      // Mark node as done
      pNode.Init = true;
      
      // Inside a batch the caller submits once at the end, as InitNodes does.
      if (!bInBatch)
        MainDB.SubmitChanges();
    }

    internal List<Node> NoStartNodeList { get; private set; } //List of nodes used when starting node but not node should be started

    /// <summary>
    /// Start a node
    /// </summary>
    /// <param name="eNode">Node to start</param>
    protected void StartNode(Node pNode)
    {
      StartNode(pNode, true, false, false, false, false);
    }

    /// <summary>
    /// Start a node
    /// </summary>
    /// <param name="eNode">Node to start</param>
    internal void StartNode(Node pNode, bool bRoot, bool bSkipSync, bool bSkipMethodCalls = false, bool bNoNotification = false, bool bIgnoreChildren = false)
    {
      // A node that is already started is skipped. Together with the parent check below, this
      // means a child never starts before its parent.
      if (m_pStartedNodes.ContainsKey(pNode.Pk))
        return;

      if (!pNode.Enabled || pNode.IsDeleted || !pNode.Init)
        return;

      if (pNode.Parent_fk != null)
      {
        // When the parent is not running, the child is not started. If the child lies in a syncing
        // branch it is undefined instead, so it does not keep its old values.
        if (!m_pStartedNodes.ContainsKey(pNode.Parent_fk.Value))
        {
          if (IsNodeSyncing(pNode))
          {
            // Undefine the node while its parent is not started
            Event pUndef = MainDB.Events.GetReservedEvent(ReservedEvent.Undefined);
            MainDB.SpUndefineNodes(pNode.TreePath, pUndef.Pk, pUndef.ModePriority);
          }

          return;
        }

        if (pNode.Parent != null && pNode.Parent.IsDeleted)
          return;
      }

      // Nodes in NoStartNodeList are never started.
      if (NoStartNodeList.Contains(pNode))
      {
        return;
      }

      // The node is marked as started before HandleOnStartNode and the children run. Children see
      // a started parent, and a re-entrant StartNode on this node returns at once.
      m_pStartedNodes.Add(pNode.Pk, pNode);

      DebugLog(String.Format("Starting node '{0}'", pNode.Name), DebugLevel.Trace);

      // Begin sync on sync-roots
      bool bBeginSync = bRoot && !bSkipSync;
      if (bBeginSync)
      {
        // bBeginSync stays true only when this node is not already inside a syncing branch, or is
        // itself a sync root. BeginSync runs in either case, but only a node left true finishes
        // the sync below.
        bBeginSync &= !IsNodeSyncing(pNode) || IsRootOfSync(pNode);
        BeginSync(pNode);
      }

      // Notify device code about node starting
      ChildNodeRunMode eChildRunMode = ChildNodeRunMode.OnlyMarkBranch;
      if (!bNoNotification)
        eChildRunMode = HandleOnStartNode(pNode);

      // Recalculate methods if needed
      if (bRoot && !bSkipMethodCalls)
        MainDB.SpResendMethodCallQueue(pNode.TreePath, true);

      // Start childnodes if needed
      if (!bIgnoreChildren)
      {
        switch (eChildRunMode)
        {
          case ChildNodeRunMode.Automatic:
            StartChildren(pNode);
            break;
          case ChildNodeRunMode.OnlyMarkBranch:
            MarkChildBranchAsStarted(pNode);
            break;
        }
      }

      // Check for unhandled commands before marking node as online again
      if (bRoot && !bSkipMethodCalls)
        MainDB.MethodCallTools.CheckMethodCalls(DeviceObject);

      // End sync (if root)
      if (bBeginSync)
      {
        if (ShouldSync(pNode))
        {
          HandleSync(pNode);
        }
        else
        {
          Event pUndefEvent = MainDB.Events.GetReservedEvent(ReservedEvent.Undefined);
          // When no resync is needed, the branch is redefined at once instead of waiting for
          // HandleSync.
          MainDB.SpDefineNodes(pNode.TreePath, pUndefEvent.Pk, true, true);
        }
      }
    }

    /// <summary>
    /// Mark a child branch of a node as started
    /// </summary>
    /// <param name="pNode">The node whose subbranch should be marked</param>
    public void MarkChildBranchAsStarted(Node pNode)
    {
      foreach (var childNodeHasChilds in MainDB.Nodes.Where(n => n.Parent_fk == pNode.Pk && !n.IsDeleted && n.Enabled && n.Init).Select(n => new { Node = n, HasChilds = n.ChildNodes.Any()}))
      {
        // Child nodes are refetched by key. The last argument is true for childless nodes, so no
        // further child query runs for them. Marked children get no start notification.
        StartNode(MainDB.Nodes.FindEntityById(childNodeHasChilds.Node.Pk, false), false, false, false, true, !childNodeHasChilds.HasChilds);
      }
    }

    /// <summary>
    /// Start all child nodes of a node
    /// </summary>
    /// <param name="pNode">The node whose children should be started</param>
    public void StartChildren(Node pNode)
    {
      foreach (var childNodeHasChilds in MainDB.Nodes.Where(n => n.Parent_fk == pNode.Pk && !n.IsDeleted && n.Enabled && n.Init).Select(n => new { Node = n, HasChilds = n.ChildNodes.Any() })) // run thru start on childnodes of pNode (pNode default is root)
      {
        StartNode(MainDB.Nodes.FindEntityById(childNodeHasChilds.Node.Pk, false), false, false, false, false, !childNodeHasChilds.HasChilds); // Start childnode by refetch from DB for safety.
      }
    }

    /// <summary>
    /// Stop a node
    /// </summary>
    /// <param name="eNode">Node to stop</param>
    private void StopNode(Node pNode)
    {
      StopNode(pNode, false, true, false);
    }

    /// <summary>
    /// Stop a node
    /// </summary>
    /// <param name="eNode">Node to stop</param>
    private void StopNode(Node pNode, bool bNoNotification, bool bRoot, bool bIgnoreChildren)
    {
      if (!m_pStartedNodes.ContainsKey(pNode.Pk))
        return;

      DebugLog(String.Format("Stopping node '{0}'", pNode.Name), DebugLevel.Trace);

      // Notify device code about node stopping
      ChildNodeRunMode eChildRunMode = ChildNodeRunMode.OnlyMarkBranch;
      // Without notification the children are only marked stopped. HandleOnStopNode can choose to
      // stop them automatically instead.
      if (!bNoNotification)
        eChildRunMode = HandleOnStopNode(pNode);

      // Reset the node
      ResetNode(pNode, bRoot);

      // Remove node from list of started nodes
      m_pStartedNodes.Remove(pNode.Pk);

      if (OnStopNodeEvent != null)
      {
        try
        {
          OnStopNodeEvent(pNode);
        }
        catch (Exception e)
        {
          OnUnhandledException(e);
        }
      }

      if (bIgnoreChildren)
        return;

      // Stop all childnodes if needed
      switch (eChildRunMode)
      {
        case ChildNodeRunMode.Automatic:
          StopChildren(pNode);
          break;
        case ChildNodeRunMode.OnlyMarkBranch:
          MarkChildBranchAsStopped(pNode);
          break;
      }
    }

    /// <summary>
    /// Mark a child branch as stopped
    /// </summary>
    /// <param name="pNode">The node whose subbranch should be marked</param>
    public void MarkChildBranchAsStopped(Node pNode)
    {
      foreach (var childNodeHasChilds in MainDB.Nodes.Where(n => n.Parent_fk == pNode.Pk && !n.IsDeleted && n.Enabled && n.Init).Select(n => new { Node = n, HasChilds = n.ChildNodes.Any() }))
        StopNode(MainDB.Nodes.FindEntityById(childNodeHasChilds.Node.Pk, false), true, false, !childNodeHasChilds.HasChilds);
    }

    /// <summary>
    /// Stop all child nodes of a node
    /// </summary>
    /// <param name="pNode">The node whose children should be stopped</param>
    public void StopChildren(Node pNode)
    {
      foreach (var childNodeHasChilds in MainDB.Nodes.Where(n => n.Parent_fk == pNode.Pk && !n.IsDeleted && n.Enabled && n.Init).Select(n => new { Node = n, HasChilds = n.ChildNodes.Any() }))
        StopNode(MainDB.Nodes.FindEntityById(childNodeHasChilds.Node.Pk, false), false, false, !childNodeHasChilds.HasChilds);
    }

    /// <summary>
    /// Resets a node, reverting any changes it made to the open state, including closing alarms
    /// </summary>
    /// <param name="pNode"></param>
    private void ResetNode(Node pNode, bool bRoot)
    {
      if (!m_pStartedNodes.ContainsKey(pNode.Pk))
        return;

      // Go offline if it is a root node
      if ((bRoot) && (!pNode.IsDeleted))
      {
        MainDB.SpResetNodes(pNode.TreePath, MainDB.Events.GetReservedEvent(ReservedEvent.Undefined).Pk);
        MainDB.SpUndefineNodes(pNode.TreePath, MainDB.Events.GetReservedEvent(ReservedEvent.Undefined).Pk, MainDB.Events.GetReservedEvent(ReservedEvent.Undefined).ModePriority);
      }

      // Clear event status cache
      m_pAlarmEngine.ClearEventStatusCache(pNode);

      ClearNodeData(pNode);
    }

    /// <summary>
    /// Clear all data related to this node
    /// </summary>
    /// <param name="pNode"></param>
    private void ClearNodeData(Node pNode)
    {
      ClearBlockStatus(pNode);
    }

    /// <summary>
    /// Clear all saved data from nodes
    /// </summary>
    private void ClearAllNodeData()
    {
      ClearAllBlockStatus();
    }

    /// <summary>
    /// Return true if the node has been started
    /// </summary>
    protected bool IsNodeStarted(Node pNode)
    {
      return m_pStartedNodes.ContainsKey(pNode.Pk);
    }

    #endregion

    #region License checking

    /// <summary>
    /// Checks if this device is of system type or global type
    /// </summary>
    /// <returns></returns>
    protected bool IsSystemOrGlobal()
    {
      // System and global devices never run the grace-period termination path.
      return DeviceTypeObject.TypeClass == DeviceTypeClass.Global ||
             DeviceTypeObject.TypeClass == DeviceTypeClass.System;
    }

    /// <summary>
    /// Check if the device is licensed.
    /// If not, check graceperiod. Kill device if graceperiod expired.
    /// </summary>
    protected void CheckLicense()
    {
      // just sleep if DB connection is lost
      while (!MainDB.CanConnectToDB(false))
        Thread.Sleep(500);

      string strSign = Solrovia.Licensing.LicensingTools.GetComputerSignature();

      // Check if the license is valid
      isValidLicense = UnisonLicensingTools.ValidateStandardLicence(MainDB, DeviceTypeObject, ServerObject.Pk, strSign, Logger);

      // if this is the system or global device and the first run then clear the grace flag
      if (IsSystemOrGlobal() && _isInitalLaunch)
      {
        DebugLog("Inital grace reset on system device.", DebugLevel.Info);
        GraceStatus.ClearIsGraceActiveFlag(MainDB);

        if (!isValidLicense)
        {
          GraceStatus.SetRegrantLastCheckToUtcNow(MainDB, strSign);
        }

        _isInitalLaunch = false;
      }

      GraceStatus gracePeriodStatus = GraceStatus.LoadGraceStatus(MainDB);

      License license = UnisonLicensingTools.GetLicense(MainDB);

      // Developer licenses skip all grace handling. Only non-system devices are terminated when
      // the license fails validation.
      if (license.Type == LicenseType.Developer)
      {
        string errorMsgDummy;
        if (!ValidateDeveloperLicense(license, out errorMsgDummy) && !IsSystemOrGlobal())
          TerminateDevice(gracePeriodStatus, errorMsgDummy, errorMsgDummy);

        return;
      }

      if (IsSystemOrGlobal())
      {
        UnisonLicensingTools.UpdateGraceStatus(MainDB, true, Logger);
      }
      else if (!isValidLicense)
      {
        DoDetailedLicenseCheck(strSign, gracePeriodStatus);
      }
    }

    /// <summary>
    /// Clean Logs routine to remove old logs based on date settings for specific drivers.
    /// </summary>
    protected void CleanOldLogs()
    {
      if (!RootNode.Device.EnableCleanup)
      {
        return;
      }

      // CleanupTime is minutes after midnight: 390 gives 06:30. The 20 s timer matches this minute
      // about three times, so the cleanup repeats. Deleting files that are already gone is
      // harmless.
      int cleanHour = RootNode.Device.CleanupTime / 60;
      int cleanMinute = RootNode.Device.CleanupTime % 60;
      int daysLogs = RootNode.Device.KeepLogs;

      if (DateTime.Now.Hour != cleanHour)
      {
        return;
      }
      if (DateTime.Now.Minute != cleanMinute)
      {
        return;
      }

      string LogFolderPath = UnisonFileSystem.GetLogsFolderPath();
      DebugLog(string.Format("LogCleanerTask Searching {0} for files with pk [{1}]", LogFolderPath, RootNode.Pk), DebugLevel.Info);

      if (!Directory.Exists(LogFolderPath))
      {
        return;
      }

      Regex rg = new Regex(@"\b\d{4}\-\d{2}-\d{2}");

      // Only log files whose name has this root node's key in brackets are considered.
      foreach (string file in Directory.GetFiles(LogFolderPath, string.Format("*[{0}]*[*].log", RootNode.Pk)))
      {
        //Filter out old ldf logs and other old logs that do not follow the 2019-10-24.log structure
        MatchCollection matches = rg.Matches(file);
        DateTime fileDateTime;

        // Only the first yyyy-MM-dd date in the full path is used. Files without a parsable date
        // are never deleted.
        if (matches.Count > 0 && DateTime.TryParseExact(matches[0].Value, "yyyy-MM-dd", null, DateTimeStyles.None ,out fileDateTime))
        {
          // Days counts whole days from midnight of the file date. With KeepLogs 7, a file dated
          // ten days ago is deleted, and one dated exactly 7 days ago is kept.
          if ((DateTime.Now - fileDateTime).Days > daysLogs)
          {
            DebugLog(string.Format("LogCleanerTask Deleting {0}", file), DebugLevel.Info);
            try
            {
              File.Delete(file);
            }
            catch (Exception)
            {
              //Only Deletes the sole log file. Catch possible errors such as file being locked.
              DebugLog(string.Format("LogCleanerTask running for {0} failed to delete file {1}", this.RootNode, file), DebugLevel.Error);
            }
          }
        }
      }
    }

    private void DoDetailedLicenseCheck(string strSign, GraceStatus pStatus)
    {
      DebugLog("Invalid license detected, proceed with detailed license check!", DebugLevel.Trace);

      if (pStatus == null)
      {
        TerminateDevice(null, Resources.ErrorLoadingGracePeriod, Resources.ErrorLoadingGracePeriod);
        return;
      }

      try
      {
        int iHoursLeft = pStatus.GetHoursLeft(MainDB, strSign);
        DebugLog(string.Format("License graceperiod: {0} hours left", iHoursLeft), DebugLevel.Warning);

        // Kill device if grace period has expired
        if (iHoursLeft < 1)
        {
          if (GlobalTools.IsUnisonReleaseVersion())
          {
            TerminateDevice(pStatus, "License graceperiod expired!", Resources.GracePeriodExpired);
          }
          else
          {
            DebugLog("License graceperiod expired, but this is a debug version so will not restart.", DebugLevel.Warning);
          }
        }
      }
      catch (System.Data.SqlClient.SqlException e)
      {
        DebugLog("SaveGraceStatus() failed. Message: " + e.Message, DebugLevel.Error);
        Thread.Sleep(100);
      }
    }

    private void TerminateDevice(GraceStatus pStatus, string logMessage, string eventStatusMessage)
    {
      // The status is raised and then cleared, so the message is logged as an alarm without
      // leaving the device in error.
      SetEventStatus(new EventStatusParams(ReservedEvent.DeviceSystemStatus, RootNode, true, false, eventStatusMessage));
      SetEventStatus(new EventStatusParams(ReservedEvent.DeviceSystemStatus, RootNode, false, false, string.Empty));

      DebugLog(logMessage + " Terminating device in 60s...", DebugLevel.Error);
      // This blocks the device thread for 60 s before the grace status is saved and the device
      // quits. A null pStatus skips the save.
      Thread.Sleep(60000);
      pStatus?.SaveGraceStatus(MainDB);
      Quit();
    }

    private bool ValidateDeveloperLicense(License license, out string errorMsg)
    {
      try
      {
        UnisonLicensingTools.ValidateDeveloperLicense(MainDB, license);
        errorMsg = string.Empty;
        return true;
      }
      catch (Exception e)
      {
        DeveloperLicenseException developerLicenceException = e as DeveloperLicenseException;
        if (developerLicenceException != null)
        {
          errorMsg = developerLicenceException.Message;
          return false;
        }

        errorMsg = e.Message;
        return false;
      }
    }

    #endregion

    #region Driver Alive setter

    /// <summary>
    /// Lets the subscriber know we are still connected
    /// </summary>
    private void PingSubscriber()
    {
      try
      {
        // A false result from taking the subscriber lock stops the device.
        if (!MainDB.SpSetSubscriberLock(SubscriberObject.Pk, null, false))
        {
          DebugLog("PingSubscriber" + String.Format(": {0} for subscriber {1} returned false - killing device...", "SpSetSubscriberLock", SubscriberObject.Pk), DebugLevel.Error);
          Quit();
        }
      }
      catch (Exception e)
      {
        LogUnhandledException(e, "PingSubscriber");
      }
    }

    /// <summary>
    /// Lets the database know that we are still alive, so it does not mark this device as crashed
    /// </summary>
    protected void PingDevice()
    {
      try
      {
        if (!MainDB.SpPingDevice(ServerObject.Pk, DeviceObject.Pk, true))
          DebugLog("PingDevice: SpPingDevice returned false", DebugLevel.Warning);
      }
      catch (Exception e)
      {
        OnUnhandledException(e);
      }
    }

    #endregion

    #region Reserved methods

    /// <summary>
    /// Handle reserved methods
    /// </summary>
    internal bool HandleBaseGlobalMethod(MethodCallData<ReservedMethod> pData)
    {
      switch (pData.MethodID)
      {
        case ReservedMethod.RestartDevice:
          DebugLog("Restart device requested. Quitting...", DebugLevel.Info);
          Quit();
          return true;

        case ReservedMethod.GetEventStatus:
          StringBuilder pStatusList = new StringBuilder();

          foreach (NodeTypeEvent pNodeTypeEvent in pData.Node.NodeType.NodeTypeEvents)
          {
            EventStatus pStatus = m_pAlarmEngine.GetEventStatus(pData.Node, pNodeTypeEvent.Event, true);
            int iStatus = pNodeTypeEvent.Event.DefaultValue;

            if (pStatus != null)
              iStatus = pStatus.Status;

            if (pStatusList.Length == 0)
              pStatusList.AppendFormat("{0}={1}", pNodeTypeEvent.Event.Pk, iStatus);
            else
              pStatusList.AppendFormat(",{0}={1}", pNodeTypeEvent.Event.Pk, iStatus);
          }

          pData.MakeHandledResponse(pStatusList.ToString(), false);
          return true;

        case ReservedMethod.GetBlockStatus:
          pData.MakeHandledResponse(GetBlockStatusResponse(pData.Node), false);
          return true;

        case ReservedMethod.NodeCreateRequest:
          PPageData<int> pCreatePage = pData.GetPropertyPageData<int>(MainDB);
          NodeType pTestNodeType = MainDB.NodeTypes.FindEntityById((int)pCreatePage[0], false);
          if (pTestNodeType != null)
          {
            string strAnswer = HandleGetNodeCreateAnswer(pData.Node, pTestNodeType);
            pData.MakeHandledResponse(strAnswer, false);
          }
          else
            pData.MakeCanceledResponse(false);
          return true;

        case ReservedMethod.SystemBlock:
          HandleSystemBlock(pData.Node);
          pData.MakeHandledResponse(true);
          return true;

        case ReservedMethod.SystemUnblock:
          HandleSystemUnBlock(pData.Node);
          return true;

        case ReservedMethod.CustomBlock:
          {
            PPageData<CustomBlockParam> pPage = pData.GetPropertyPageData<CustomBlockParam>(MainDB);
            string strSelectedEventsForBlock = (string)pPage[CustomBlockParam.EventPKList];
            string strUntilTime = (string)pPage[CustomBlockParam.UntilDate];

            DateTime? pSelectedDateForBlock = null;
            bool bHandled = true;
            if (!String.IsNullOrEmpty(strUntilTime))
              pSelectedDateForBlock = SerializationTools.DeserializeString<DateTime>(strUntilTime).ToUniversalTime();

            if (!String.IsNullOrEmpty(strSelectedEventsForBlock))
            {
              List<int> pSelectedEventsForBlock = SerializationTools.DeserializeString<List<int>>(strSelectedEventsForBlock);
              // An empty event list, or an end time that is not in the future, unblocks the node
              // instead and answers the call as not handled.
              if (pSelectedEventsForBlock.Count > 0 && ((!pSelectedDateForBlock.HasValue) || (pSelectedDateForBlock.Value > DateTime.UtcNow)))
              {
                HandleDefaultBlock(DefaultBlockMode.Custom, pData.Node, pSelectedEventsForBlock, pSelectedDateForBlock, pData.CauseText);
              }
              else
              {
                // No events selected or the time is in the past - so we must unblock the node
                HandleUnBlock(pData.Node);
                bHandled = false;
              }
            }
            else
              HandleDefaultBlock(DefaultBlockMode.Block, pData.Node, null, pSelectedDateForBlock, pData.CauseText);

            pData.MakeHandledResponse(bHandled);

            return true;
          }

        case ReservedMethod.DisarmToTime:
          {
            string strUntilTime = (string)pData.GetPropertyPageData<BlockParam>(MainDB)[BlockParam.UntilDate];

            DateTime? pSelectedDateForBlock = null;
            if (!String.IsNullOrEmpty(strUntilTime))
              pSelectedDateForBlock = SerializationTools.DeserializeString<DateTime>(strUntilTime).ToUniversalTime();

            bool bRecallMethod = true;
            HandleBlockMethod(pData, BlockMethodType.Disarm, pSelectedDateForBlock, out bRecallMethod);

            // HandleBlockMethod overrides may answer the call themselves. A default answer is only
            // sent when they did not.
            if (!pData.ResponseMade)
              pData.MakeHandledResponse(bRecallMethod);

            return true;
          }


        case ReservedMethod.DisableToTime:
          {
            string strUntilTime = (string)pData.GetPropertyPageData<BlockParam>(MainDB)[BlockParam.UntilDate];

            DateTime? pSelectedDateForBlock = null;
            if (!String.IsNullOrEmpty(strUntilTime))
              pSelectedDateForBlock = SerializationTools.DeserializeString<DateTime>(strUntilTime).ToUniversalTime();

            bool bRecallMethod = true;
            HandleBlockMethod(pData, BlockMethodType.Disable, pSelectedDateForBlock, out bRecallMethod);

            if (!pData.ResponseMade)
              pData.MakeHandledResponse(bRecallMethod);

            return true;
          }


        case ReservedMethod.EnableNormal:
          {
            bool bRecallMethod = false;
            // Arm passes the maximum date, and the default Arm handler ignores the time. No
            // response is made here, so the handler answers the call itself.
            HandleBlockMethod(pData, BlockMethodType.Arm, WELNETEC.Support.Tools.MaxDateTime, out bRecallMethod);
            return true;
          }


        case ReservedMethod.EventAlarmChangeRequest:
          {
            PPageData<EventAlarmChangeRequestParams> pParams = pData.GetPropertyPageData<EventAlarmChangeRequestParams>(MainDB);
            string strMaintain = HandleCheckAlarmTypeSet(pData.Node,
                                                         SerializationTools.DeserializeString<Dictionary<int, int>>(pParams.GetString(EventAlarmChangeRequestParams.Dictionary)),
                                                         SerializationTools.DeserializeString<List<int>>(pParams.GetString(EventAlarmChangeRequestParams.VisibleEvents)));
            pData.MakeHandledResponse(strMaintain, false);

            return true;
          }


        case ReservedMethod.ManageAlarms:
          return HandleManageAlarmsMethod(pData);

        default:
          return false;

      }
    }

    /// <summary>
    /// Handles the Manage Alarms method.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private bool HandleManageAlarmsMethod(MethodCallData<ReservedMethod> data)
    {
      PPageData<ManageAlarmsParam> page = data.GetPropertyPageData<ManageAlarmsParam>(MainDB);

      // Get the parameters from the page
      List<int> events = page.GetSerializedParam<List<int>>(ManageAlarmsParam.EventPkList);
      bool takeOver = (bool)page.GetParam(ManageAlarmsParam.TakeOver);
      bool resetDeAck = (bool)page.GetParam(ManageAlarmsParam.DeAcknowledge);
      bool ack = (bool)page.GetParam(ManageAlarmsParam.Acknowledge);
      bool resetAck = (bool)page.GetParam(ManageAlarmsParam.Reset);
      bool close = (bool)page.GetParam(ManageAlarmsParam.Close);
      bool comment = (bool)page.GetParam(ManageAlarmsParam.Forced);

      // Find all relevant alarms
      IQueryable<Alarm> alarms = MainDB.Alarms.NotDeleted().Where(a => a.Term.Node_fk == data.Node.Pk && events.Contains(a.Term.Event_fk) && a.CloseDate == null);

      bool takeoverAllowed = MainDB.GlobalSettings.GetSettingBool(GlobalSettingID.Enable_TakeOver);
      bool deAckAllowed = MainDB.GlobalSettings.GetSettingBool(GlobalSettingID.Enable_DeAck);

      // For each alarm, perform the selected actions on it
      foreach (var alarm in alarms)
      {
        // Takeover and de-acknowledge run only when both the request asks for them and the global
        // setting allows them. The alarm is refreshed after each one, so the next action sees its
        // new state.
        if (takeOver && alarm.CanTakeOver && takeoverAllowed)
        {
          MainDB.AlarmTools.TakeOveralarm(alarm, data.Operator);
          MainDB.Alarms.Refresh(MainDB.Alarms.Where(a => a.Pk == alarm.Pk));
        }
        if (resetDeAck && alarm.IsDeAckable && deAckAllowed)
        {
          MainDB.AlarmTools.DeAckAlarm(alarm, data.Operator, comment);
          MainDB.Alarms.Refresh(MainDB.Alarms.Where(a => a.Pk == alarm.Pk));
        }
        // At most one of ack, reset or close runs per alarm, in that order of preference. The
        // alarm type's AutoReset and AutoClose extend an ack or reset. Alarms that get none of
        // these are not refreshed.
        if (ack && alarm.IsAckable)
        {
          MainDB.AlarmTools.AckAlarm(alarm, resetAck || alarm.AlarmType.AutoReset, close || alarm.AlarmType.AutoClose, data.Operator, data.SourceIP, comment);
        }
        else if (resetAck && alarm.IsResetable)
        {
          MainDB.AlarmTools.ResetAlarm(alarm, close || alarm.AlarmType.AutoClose, data.Operator, data.SourceIP, comment);
        }
        else if (close && alarm.IsClosable)
        {
          MainDB.AlarmTools.CloseAlarm(alarm, data.Operator, data.SourceIP, comment);
        }
        else
          // No actions performed
          continue;

        MainDB.Alarms.Refresh(MainDB.Alarms.Where(a => a.Pk == alarm.Pk));
      }

      // Return Success-code
      data.MakeHandledResponse(false);
      return true;
    }

    /// <summary>
    /// Handle CheckAlarmTypeSet method.
    /// </summary>
    /// <param name="pOwnerNode"></param>
    /// <param name="pEventsAndAlarms">Collection of eventpk's to alarmtypepk's to use (0 is undefined/off)</param>
    /// <param name="pVisibleEvents">List of events with IsVisible true</param>
    /// <returns>Serialized list of types which needs to be maintained (PK's)</returns>
    public virtual string HandleCheckAlarmTypeSet(Node pOwnerNode, Dictionary<int, int> pEventsAndAlarms, List<int> pVisibleEvents)
    {
      // Device doesnt handle this request by default
      return null;
    }

    #endregion

    #region Automatic methodcall progress handling
    /// <summary>
    /// Define the methodcall as automatic progress and start sending statuses
    /// </summary>
    /// <param name="pCallData"></param>
    /// <returns>The automatic progress ID, used for referencing this method by FinishAutomaticMethodProgress</returns>
    protected int StartAutomaticMethodProgress(MethodCallData pCallData, int iGroup, int iTimeoutSeconds)
    {
      // A timeout of zero or less falls back to 1800 s (30 minutes).
      if (iTimeoutSeconds <= 0)
        pCallData.AutomaticMethodProgressTimeout = 1800;
      else
        pCallData.AutomaticMethodProgressTimeout = iTimeoutSeconds;
      pCallData.AutomaticMethodProgressTimeoutCount = 0;
      pCallData.AutomaticMethodProgressGroup = iGroup;
      pCallData.AutomaticMethodProgressTimeoutBase = pCallData.AutomaticMethodProgressTimeout;
      m_pRunningMethods.Add(pCallData.MethodCallPK, pCallData);
      // The progress value -1 is sent right away and on every 5 s tick afterwards, as a keep-alive
      // without a percentage.
      pCallData.MakeProgressResponse(-1);

      return pCallData.MethodCallPK;
    }

    /// <summary>
    /// Define the methodcall as automatic progress and start sending statuses
    /// </summary>
    /// <param name="pCallData"></param>
    /// <returns>The automatic progress ID, used for referencing this method by FinishAutomaticMethodProgress</returns>
    protected int StartAutomaticMethodProgress(MethodCallData pCallData, int iGroup)
    {
      return StartAutomaticMethodProgress(pCallData, iGroup, 0);
    }


    /// <summary>
    /// Define the methodcall as automatic progress and start sending statuses
    /// </summary>
    /// <param name="pCallData"></param>
    /// <returns>The automatic progress ID, used for referencing this method by FinishAutomaticMethodProgress</returns>
    protected int StartAutomaticMethodProgress(MethodCallData pCallData)
    {
      return StartAutomaticMethodProgress(pCallData, 0);
    }

    /// <summary>
    /// Handle methodcall progress status timout
    /// </summary>
    /// <param name="pCallData">Method call data</param>
    /// <returns>True if progress should continue and retried, false (default) if progression should be canceled</returns>
    protected virtual void OnAutomaticMethodProgressTimeout(MethodCallData pCallData, out bool bRetry)
    {
      bRetry = false;
    }

    /// <summary>
    /// Called by the mainloop, look for methods in progress and send progress statuses to the subscriber for methodcalls
    /// </summary>
    protected void SendAutomaticMethodProgress()
    {
      if (m_pRunningMethods.Count < 1)
        return;

      // ToList gives a snapshot, so entries can be finished or removed while looping.
      foreach (MethodCallData pCallData in m_pRunningMethods.Values.ToList())
      {
        if (pCallData.SecondsOld > pCallData.AutomaticMethodProgressTimeout) // Timeout on method - progress is dead
        {
          bool bRetry = false;

          try
          {
            OnAutomaticMethodProgressTimeout(pCallData, out bRetry);
          }
          catch (Exception e)
          {
            OnUnhandledException(e);
          }

          if (!bRetry)
            FinishAutomaticMethodProgress(pCallData.MethodCallPK, MethodResponseStatus.Canceled, Resources.AutomaticMethodProgressTimeout);
          else
          {
            pCallData.AutomaticMethodProgressTimeoutCount++;
            // Each retry extends the timeout by the base value. With a base of 600 s, the call is
            // next checked after 1200 s, then 1800 s, measured by the call's SecondsOld.
            pCallData.AutomaticMethodProgressTimeout += pCallData.AutomaticMethodProgressTimeoutBase;
          }
        }
        else if (pCallData.Node.IsDeleted)
        {
          m_pRunningMethods.Remove(pCallData.MethodCallPK);
        }
        else // Send an ping response
        {
          pCallData.MakeProgressResponse(-1);
        }
      }
    }

    /// <summary>
    /// Return the data used for the progress
    /// </summary>
    protected MethodCallData GetAutomaticMethodProgressData(int iMethodCallPK)
    {
      MethodCallData pData = null;

      m_pRunningMethods.TryGetValue(iMethodCallPK, out pData);

      return pData;
    }

    /// <summary>
    /// Return the data used for the progress
    /// </summary>
    protected IEnumerable<MethodCallData> GetAutomaticMethodProgressData(Node pNode)
    {
      foreach (var pData in m_pRunningMethods.Values.ToList())
      {
        if (pData.Node == pNode)
          yield return pData;
      }
    }

    /// <summary>
    /// Finish a progress cycle and return the overall response
    /// </summary>
    /// <param name="iMethodCallPK">Progress handle</param>
    protected void FinishAutomaticMethodProgress(int methodCallPk)
    {
      m_pRunningMethods.Remove(methodCallPk);
    }

    /// <summary>
    /// Finish a progress cycle and return the overall response
    /// </summary>
    /// <param name="iMethodCallPK">Progress handle</param>
    protected bool FinishAutomaticMethodProgress(int iMethodCallPK, MethodResponseStatus eStatus, string strMessage)
    {
      MethodCallData pCallData = GetAutomaticMethodProgressData(iMethodCallPK);
      if (pCallData == null)
        return false;

      m_pRunningMethods.Remove(iMethodCallPK);

      // No response is sent for a deleted node. The entry is still removed.
      if (!pCallData.Node.IsDeleted)
        pCallData.MakeResponse(eStatus, strMessage);
      else
        return false;

      return true;
    }

    /// <summary>
    /// Cancel a progress cycle (ends as if ended by callee)
    /// </summary>
    /// <param name="iMethodCallPK">Progress handle</param>
    protected bool CancelAutomaticMethodProgress(int iMethodCallPK)
    {
      return FinishAutomaticMethodProgress(iMethodCallPK, MethodResponseStatus.Canceled, Resources.AutomaticMethodProgressCanceled);
    }

    /// <summary>
    /// Finish a progress cycle but send an early response
    /// </summary>
    /// <param name="iGroup">Progress group</param>
    protected void FinishAutomaticMethodProgressGroup(int iGroup, MethodResponseStatus eStatus, string strMessage)
    {
      foreach (MethodCallData pCallData in m_pRunningMethods.Values.ToList())
      {
        if (pCallData.AutomaticMethodProgressGroup == iGroup)
          FinishAutomaticMethodProgress(pCallData.MethodCallPK, eStatus, strMessage);
      }
    }

    /// <summary>
    /// Cancel a progress cycle group (ends as if ended by callee)
    /// </summary>
    /// <param name="iGroup">Progress group</param>
    protected void CancelAutomaticMethodProgressGroup(int iGroup)
    {
      FinishAutomaticMethodProgressGroup(iGroup, MethodResponseStatus.Canceled, Resources.AutomaticMethodProgressCanceled);
    }

    /// <summary>
    /// Finish all progress cycles but send an early response
    /// </summary>
    protected void FinishAllAutomaticMethodProgress(MethodResponseStatus eStatus, string strMessage)
    {
      foreach (MethodCallData pCallData in m_pRunningMethods.Values.ToList())
        FinishAutomaticMethodProgress(pCallData.MethodCallPK, eStatus, strMessage);
    }

    /// <summary>
    /// Cancel all progress cycles (ends as if ended by callee)
    /// </summary>
    protected void CancelAllAutomaticMethodProgress()
    {
      FinishAllAutomaticMethodProgress(MethodResponseStatus.Canceled, Resources.AutomaticMethodProgressCanceled);
    }

    #endregion

    #region Database device registration

    ///<summary>
    /// Called whenever devices version has changed so that alterations can be made on
    /// database directly after they have been setup.
    ///</summary>
    /// <param name="pFromVersion">Version to upgrade from</param>
    /// <param name="pToVersion">Version to upgrade to</param>
    [Obsolete("Use AfterSetupDeviceType() instead")]
    protected virtual void UpgradeDeviceType(Version pFromVersion, Version pToVersion)
    {
      // Handler for subclasses to do device specific db upgrades at DeviceType version changes
    }

    /// <summary>
    /// Called when a device is started, allowing the SQL schema to be registered.
    /// </summary>
    protected virtual void RegisterSQLSchema()
    {

    }

    /// <summary>
    /// Called before the device type is setup
    /// </summary>
    /// <param name="pFromVersion">Version to upgrade from</param>
    /// <param name="pToVersion">Version to upgrade to</param>
    protected virtual void BeforeSetupDeviceType(Version pFromVersion, Version pToVersion)
    {
      // Handler for subclasses to do actions before the device has been setup
    }

    /// <summary>
    /// Called after the device type has been setup
    /// </summary>
    /// <param name="pFromVersion">Version to upgrade from</param>
    /// <param name="pToVersion">Version to upgrade to</param>
    protected virtual void AfterSetupDeviceType(Version pFromVersion, Version pToVersion)
    {
      // Handler for subclasses to do device specific db upgrades at DeviceType version changes
    }

    protected static bool ContainsCommandLineArgument(string strArgument)
    {
      // This matches by substring. Throws if s_arCommandLineArgs was never set.
      foreach (string strArg in s_arCommandLineArgs)
        if (strArg.Contains(strArgument))
          return true;
      return false;
    }

    protected static string GetCommandLineArgumentValue(string strArgument)
    {
      string[] separators = new string[]{ "--" };
      string[] strArgs    = GetCommandLineString().Split(separators, StringSplitOptions.RemoveEmptyEntries);

      // The first two characters of the argument are dropped, because the command line was split
      // on "--". "--port" is matched as "port", and the value is the rest of that segment with
      // trailing spaces trimmed. The first segment containing the name wins, so a name that is
      // part of an earlier argument matches that one.
      strArgument = strArgument.Remove(0,2);
      foreach (string arg in strArgs)
        if (arg.Contains(strArgument))
          return arg.Substring(strArgument.Length).TrimEnd(new char[]{' '});

      throw new ENIMException(string.Format("Missing argument '{0}'", strArgument));
    }

    protected static string GetCommandLineString()
    {
      StringBuilder pBuilder = new StringBuilder();
      foreach (string strArg in s_arCommandLineArgs)
        pBuilder.Append(string.Format("{0} ", strArg));
      return pBuilder.ToString();
    }

    protected virtual void SetupBaseDevice(bool bSprocsOnly, bool bForceUpdate)
    {
      DebugLog("Starting device setup", DebugLevel.Info);
      // All setup writes happen in one transaction scope. Complete is called only on the
      // sprocs-only path and after a finished upgrade. When the version is unchanged, the scope
      // ends without Complete.
      using (NeoTransactionScope pScope = MainDB.CreateTransactionScope())
      {
        RegisterSQLSchema();

        if (bSprocsOnly) // Register sprocs only (used in version changes in SprocsOnly mode)
        {
          DebugLog("Registering SQL schema only. Setup done.", DebugLevel.Info);
          pScope.Complete(); 
          return;
        }

        DeviceType pDeviceType = RegisterDeviceType(); // Fetches devicetype with same typeid, or creates a new one
        Version pNewDeviceTypeVersion = GetDeviceTypeVersion();
        Version pCurDeviceTypeVersion = GetStoredDeviceTypeVersion(pDeviceType);

        if ((pCurDeviceTypeVersion != pNewDeviceTypeVersion) || bForceUpdate)
        {
          DebugLog(String.Format("Before device upgrade, {0} to {1}", pDeviceType.ExeVersion, pNewDeviceTypeVersion), DebugLevel.Info);
          // The stored version is read again for each hook. ExeVersion is only replaced at the
          // end, so every hook sees the same from and to versions.
          BeforeSetupDeviceType(GetStoredDeviceTypeVersion(pDeviceType), GetDeviceTypeVersion());

          // Load current config
          DebugLog("Loading current configuration...", DebugLevel.Trace);
          RecordRegisteredTypes(pDeviceType);

          //all these objects have unique names in their tables, so lets rename all their existing items
          DebugLog("Renaming all objects...", DebugLevel.Info);
          // Names are unique in these tables, so existing rows get random names before
          // SetupDeviceType registers the same names again. Rows that are not re-registered stay
          // in the m_pOldReg lists and are deleted by ClearUnusedRegisteredTypes.
          foreach (NodeType pNodeType in DeviceTypeObject.NodeTypes.NotDeleted())
            pNodeType.Name = Guid.NewGuid().ToString();
          foreach (WELNETEC.DataAccessLayer.Event pEvent in DeviceTypeObject.Events.NotDeleted())
            pEvent.Name = Guid.NewGuid().ToString();
          foreach (Method pMethod in DeviceTypeObject.Methods.NotDeleted())
            pMethod.Name = Guid.NewGuid().ToString();
          MainDB.SubmitChanges();

          // At this point old types has been backed up and removed for upgrade purposes
          // we need to recreate them - IsDeleted must be altered if items are the same
          // as before, otherwise tables like nodetypes will get many rows for the
          // same nodetype
          DebugLog("Setting up DeviceType...", DebugLevel.Info);
          SetupDeviceType();
          MainDB.SubmitChanges();

          // Now allow OnSetupDevice to alter data directly in database before the clear it out
          DebugLog(String.Format("Starting device upgrade, {0} to {1}", pDeviceType.ExeVersion, pNewDeviceTypeVersion), DebugLevel.Info);
          UpgradeDeviceType(GetStoredDeviceTypeVersion(pDeviceType), GetDeviceTypeVersion());
          MainDB.SubmitChanges();

          // Validate registration is done
          ValidateDeviceSetup(pDeviceType);

          // Clear out the rest
          ClearUnusedRegisteredTypes(pDeviceType);
          MainDB.SubmitChanges();
          AfterSetupDeviceType(GetStoredDeviceTypeVersion(pDeviceType), GetDeviceTypeVersion());

          // Clean up excess method+node accesses (duplicates from the stored procedure that didnt previously respect the registered node type methods)
          CleanupProfileAccesses();

          // Now rember the upgraded version
          pDeviceType.ExeVersion = GetDeviceTypeVersion().ToString();
          MainDB.SubmitChanges();

          pScope.Complete();
        }
      }
    }

    private void CleanupProfileAccesses()
    {
      // The access DetailID stores a NodeTypeMethod key plus MethodPermission.MethodOffset.
      // Accesses of NodeMethod view that match no undeleted NodeTypeMethod are deleted. The count
      // comparison skips the delete query when every access matches.
      if (MainDB.ProfileAccesses.Any(pa => pa.ViewID == GlobalID.NodeMethod && pa.IsDeleted == false))
      {
        // Find all node method accesses that are not on a registered pair
        IQueryable<ProfileAccess> pIqrNodeMethodAccesses = from pa in MainDB.ProfileAccesses
                                                           join nm in MainDB.NodeTypeMethods on pa.DetailID equals (nm.Pk + MethodPermission.MethodOffset)
                                                           where nm.IsDeleted == false
                                                              && pa.IsDeleted == false
                                                              && pa.ViewID == GlobalID.NodeMethod
                                                           select pa;
        int iNodeMethodAccessesCount = pIqrNodeMethodAccesses.Count();

        // Find all node method accesses NOT i pIqrNodeMethodAccesses
        IQueryable<ProfileAccess> pIqrMethodAccessesNotOK = MainDB.ProfileAccesses.Where(pa => pa.IsDeleted == false && pa.ViewID == GlobalID.NodeMethod);

        // Mark these for deletion
        int iMethodAccessesNotOKCount = pIqrMethodAccessesNotOK.Count();

        if (iMethodAccessesNotOKCount != iNodeMethodAccessesCount)
          MainDB.ProfileAccesses.DeleteAllOnSubmit(pIqrMethodAccessesNotOK.Where(pa => !pIqrNodeMethodAccesses.Any(pa2 => pa.Pk == pa2.Pk)));
      }
    }

    /// <summary>
    /// Returns the version of the device type handled by this driver
    /// </summary>
    public static Version GetDeviceTypeVersion()
    {
      return Assembly.GetEntryAssembly().GetName().Version;
    }

    /// <summary>
    /// Returns the version of the device type registered in the database
    /// </summary>
    public static Version GetStoredDeviceTypeVersion(DeviceType pDeviceType)
    {
      // "0" marks a device type registered but never set up (see RegisterDeviceType), and it reads
      // as version 0.0, so the first setup always runs.
      if (!string.IsNullOrEmpty(pDeviceType.ExeVersion) && pDeviceType.ExeVersion != "0")
        return new Version(pDeviceType.ExeVersion);

      return new Version(0, 0);
    }

    /// <summary>
    /// Register the device type (will create new devtypeversion, new devtype or update devtype)
    /// </summary>
    /// <returns>New devtypeversion, newly created, or same or updated if nessesary</returns>
    private DeviceType RegisterDeviceType()
    {
      DeviceType pDeviceType = MainDB.DeviceTypes.GetDeviceTypeByID(DeviceTypeID);

      if (pDeviceType == null)
      {
        pDeviceType           = new DeviceType();
        pDeviceType.ExeVersion= "0";
        MainDB.DeviceTypes.InsertOnSubmit(pDeviceType);
      }

      pDeviceType.DeviceTypeID  = DeviceTypeID;
      pDeviceType.Name          = GetDeviceTypeName();
      pDeviceType.ExePath       = GetExePath();
      pDeviceType.TypeClass     = DeviceTypeClass;

      MainDB.SubmitChanges();

      return pDeviceType;
    }

    /// <summary>
    /// Returns the path to the devices exe file
    /// </summary>
    private string GetExePath()
    {
      return Assembly.GetEntryAssembly().Location;
    }

    /// <summary>
    /// Record each type handled by the physical device in this database
    /// These types will be removed from the database if the have not been registered when SetupDevice() finishes
    /// </summary>
    /// <param name="pDeviceType">Registered DeviceType for this device</param>
    private void RecordRegisteredTypes(DeviceType pDeviceType)
    {
      m_pOldRegNodeTypes            = pDeviceType.NodeTypes.NotDeleted().ToList();
      m_pOldRegEvents               = pDeviceType.Events.NotDeleted().ToList();
      m_pOldRegMethods              = pDeviceType.Methods.NotDeleted().ToList();
      m_pOldRegIcons                = pDeviceType.Icons.NotDeleted().ToList();
      m_pOldRegNodeTypeParamDescs   = (from desc in MainDB.NodeTypeParamDescs
                                       join nt   in MainDB.NodeTypes on desc.NodeType_fk equals nt.Pk
                                       where nt.DeviceType_fk == pDeviceType.Pk
                                          && desc.IsDeleted   == false
                                       select desc).ToList();
      m_pOldRegMethodParamDescs     = (from desc in MainDB.MethodParamDescs
                                       join m    in MainDB.Methods on desc.Method_fk equals m.Pk
                                       where m.DeviceType_fk == pDeviceType.Pk
                                          && desc.IsDeleted   == false
                                       select desc).ToList();
      m_pOldRegNodeTypeMethods      = MainDB.NodeTypeMethods
                                        .Where(ntm => ntm.NodeType.DeviceType == pDeviceType && !ntm.IsDeleted)
                                        .ToList();
      m_pOldRegNodeTypeEvents       = MainDB.NodeTypeEvents
                                        .Where(nte => nte.NodeType.DeviceType == pDeviceType && !nte.IsDeleted)
                                        .ToList();
      m_pOldRegManualTypes          = MainDB.ManualNodeTypes
                                        .Where(mnt => mnt.ParentType.DeviceType == pDeviceType && !mnt.IsDeleted)
                                        .ToList();
      m_pOldEventValueDescs         = (from evd in MainDB.EventValueDescs
                                       join e in MainDB.Events on evd.Event_fk equals e.Pk
                                       where e.DeviceType == pDeviceType
                                          && evd.IsDeleted == false
                                       select evd).ToList();

      TermTemplate pTemplate = GetDefaultTermTemplate();
      var pConfigs = MainDB.TermTemplateConfigs.Where(c=>c.TermTemplate == pTemplate && !c.IsDeleted);
      // The default template configs are all deleted before setup, and the
      // RegisterDefaultTermTemplateConfig calls during SetupDeviceType create them again.
      MainDB.TermTemplateConfigs.DeleteAllOnSubmit(pConfigs);
      MainDB.SubmitChanges();
    }

    /// <summary>
    /// Clear out all old unregistered types handled by this device
    /// </summary>
    /// <param name="pDeviceType">Registered DeviceType for this device</param>
    private void ClearUnusedRegisteredTypes(DeviceType pDeviceType)
    {
      MainDB.NodeTypes.DeleteAllOnSubmit(m_pOldRegNodeTypes);
      MainDB.NodeTypeParamDescs.DeleteAllOnSubmit(m_pOldRegNodeTypeParamDescs);
      MainDB.Events.DeleteAllOnSubmit(m_pOldRegEvents);
      MainDB.Methods.DeleteAllOnSubmit(m_pOldRegMethods);
      MainDB.MethodParamDescs.DeleteAllOnSubmit(m_pOldRegMethodParamDescs);
      MainDB.NodeTypeMethods.DeleteAllOnSubmit(m_pOldRegNodeTypeMethods);
      MainDB.NodeTypeEvents.DeleteAllOnSubmit(m_pOldRegNodeTypeEvents);
      MainDB.ManualNodeTypes.DeleteAllOnSubmit(m_pOldRegManualTypes);
      MainDB.Icons.DeleteAllOnSubmit(m_pOldRegIcons);
      MainDB.EventValueDescs.DeleteAllOnSubmit(m_pOldEventValueDescs);
      MainDB.SubmitChanges();

      m_pOldRegNodeTypes             = null;
      m_pOldRegNodeTypeParamDescs    = null;
      m_pOldRegEvents                = null;
      m_pOldRegMethods               = null;
      m_pOldRegMethodParamDescs      = null;
      m_pOldRegNodeTypeMethods       = null;
      m_pOldRegNodeTypeEvents        = null;
      m_pOldRegManualTypes           = null;
      m_pOldRegIcons                 = null;
      m_pOldEventValueDescs          = null;
    }

    /// <summary>
    /// Validate mandatory registration - also automatically register node events that have a default
    /// version in their Event() instance. These can be overridden by registering the event normally later will override
    /// them as these are "auto" nodetypeevents from the events definition
    /// </summary>
    private void ValidateDeviceSetup(DeviceType pDeviceType)
    {
      NodeType pRootNodeType = MainDB.NodeTypes.FindRootNodeType(pDeviceType);
      if (pRootNodeType == null)
        throw new EVerificationFailure("Invalid rootnodetype");

      // The reserved driver gets no automatic root events, methods or block methods.
      if (pDeviceType.DeviceTypeID == Solrovia.InternalDrivers.ReservedDriverId)
        return;

      RegisterNodeTypeEvent(pRootNodeType, MainDB.Events.GetReservedEvent(ReservedEvent.DeviceSystemStatus));
      RegisterNodeTypeEvent(pRootNodeType, MainDB.Events.GetReservedEvent(ReservedEvent.DeviceWarningStatus));
      RegisterNodeTypeMethod(pRootNodeType, MainDB.Methods.GetReservedMethod(ReservedMethod.RestartDevice), null, TermComparator.Equal, 0);
      RegisterDefaultEventAlarmType(ReservedEvent.DeviceSystemStatus, GlobalAlarmType.ComError);
      RegisterDefaultEventAlarmType(ReservedEvent.DeviceWarningStatus, GlobalAlarmType.ComWarning);

      // Autoregister events of different types
      foreach (NodeType pNodeType in MainDB.NodeTypes.GetNodeTypesByDeviceType(pDeviceType).NotDeleted())
      {
        if (pNodeType.NodeTypeEvents.NotDeleted().Any())
        {
          RegisterNodeTypeEvent(pNodeType, MainDB.Events.GetReservedEvent(ReservedEvent.Blocked));
          RegisterNodeTypeEvent(pNodeType, MainDB.Events.GetReservedEvent(ReservedEvent.SubSystemStatus));

          bool bHaveRegisteredEvents = false;
          IQueryable<NodeTypeMethod> pOverriders = pNodeType.NodeTypeMethods.Where(ntm => (ntm.Method.MethodFlags &
                                                                                           MethodFlags.OverridableDefaultMethod) > MethodFlags.None &&
                                                                                           ntm.IsDeleted == false);

          // A node type whose overridable default method is newly registered keeps that override.
          // The reserved disarm, disable and arm methods are then not added. Registrations are new
          // when they are not in the pre-setup list.
          foreach (NodeTypeMethod pRegistered in pOverriders)
            if (m_pOldRegNodeTypeMethods.Contains(pRegistered) == false)
            {
              bHaveRegisteredEvents = true;
              break;
            }

          if (m_pRegIgnoreBlockForNodeTypeID != null && m_pRegIgnoreBlockForNodeTypeID.Contains(pNodeType.NodeTypeID))
            bHaveRegisteredEvents = true;

          if (!bHaveRegisteredEvents)
          {
            if ((from nte in pNodeType.NodeTypeEvents
                 where (nte.Event.EventFlags & EventFlags.DefaultBlockable) != EventFlags.None
                    && nte.IsDeleted == false
                 select 0).Any())
            {
              // DisarmToTime is only offered when some event blocks on disarm. The method
              // condition values 1, 2 and 0 are the Blocked event's disarmed, disabled and normal
              // states set by HandleDefaultBlock.
              RegisterNodeTypeMethod(pNodeType, MainDB.Methods.GetReservedMethod(ReservedMethod.DisarmToTime), MainDB.Events.GetReservedEvent(ReservedEvent.Blocked), TermComparator.Equal, 1);
            }
            RegisterNodeTypeMethod(pNodeType, MainDB.Methods.GetReservedMethod(ReservedMethod.DisableToTime), MainDB.Events.GetReservedEvent(ReservedEvent.Blocked), TermComparator.Equal, 2);
            RegisterNodeTypeMethod(pNodeType, MainDB.Methods.GetReservedMethod(ReservedMethod.EnableNormal), MainDB.Events.GetReservedEvent(ReservedEvent.Blocked), TermComparator.Equal, 0);
          }
          RegisterNodeTypeMethod(pNodeType, MainDB.Methods.GetReservedMethod(ReservedMethod.CustomBlock));
          RegisterNodeTypeMethod(pNodeType, MainDB.Methods.GetReservedMethod(ReservedMethod.ManageAlarms));
        }
      }
    }

    /// <summary>
    /// Register that a node type belongs to this device.
    /// </summary>
    /// <param name="pNodeType">Nodetype to register</param>
    protected NodeTypeEvent RegisterNodeTypeEvent(NodeType pNodeType, Event pEvent)
    {
      try
      {
        // Fetch nodetypeevent, create new if not located
        NodeTypeEvent pNodeTypeEvent = MainDB.NodeTypeEvents.Where(nte => nte.NodeType == pNodeType && nte.Event == pEvent && nte.IsDeleted == false).FirstOrDefault();
        if (pNodeTypeEvent == null)
        {
          pNodeTypeEvent              = new NodeTypeEvent();
          pNodeTypeEvent.NodeType     = pNodeType;
          pNodeTypeEvent.Event        = pEvent;
          MainDB.NodeTypeEvents.InsertOnSubmit(pNodeTypeEvent);
        }
        MainDB.SubmitChanges();
        // Removing the registration from the old list keeps ClearUnusedRegisteredTypes from
        // deleting it. Calling this outside SetupBaseDevice throws, because the list is null then.
        m_pOldRegNodeTypeEvents.Remove(pNodeTypeEvent);

        return pNodeTypeEvent;
      }
      catch (Exception e)
      {
        throw new Exception(String.Format("[ RegisterNodeTypeEvent: \"{0}-{1}\", " +
                                                                    "Event: \"{2}-{3}\" ]\n" +
                                                             "---------------------------------------------------\n" +
                                                             "{4}",
                                                 pNodeType.NodeTypeID, pNodeType.Name,
                                                 pEvent.EventID, pEvent.Name, e.Message));
      }
    }

    internal NodeTypeEvent RegisterNodeTypeEvent(NodeType pNodeType, Event pEvent, GlobalAlarmType eType)
    {
      NodeTypeEvent pNodeTypeEvent = RegisterNodeTypeEvent(pNodeType, pEvent);
      RegisterDefaultTermTemplateConfig(pNodeType, pEvent, eType);

      return pNodeTypeEvent;
    }

    /// <summary>
    /// Register that a node type belongs to this device.
    /// </summary>
    /// <param name="pNodeType">Nodetype to register</param>
    protected NodeTypeMethod RegisterNodeTypeMethod(NodeType pNodeType, Method pMethod, Event pControlEvent, TermComparator eComparator, int iConstant)
    {
      try
      {
        // Fetch nodetypemethod, create new if not located
        NodeTypeMethod pNodeTypeMethod = MainDB.NodeTypeMethods.Where(nte => nte.NodeType == pNodeType && nte.Method == pMethod && nte.IsDeleted == false).FirstOrDefault();
        if (pNodeTypeMethod == null)
        {
          pNodeTypeMethod             = new NodeTypeMethod();
          pNodeTypeMethod.NodeType    = pNodeType;
          pNodeTypeMethod.Method      = pMethod;
          MainDB.NodeTypeMethods.InsertOnSubmit(pNodeTypeMethod);
        }
        // Existing registrations are overwritten with the new control condition.
        pNodeTypeMethod.ControlEvent  = pControlEvent;
        pNodeTypeMethod.Comparator    = eComparator;
        pNodeTypeMethod.Constant      = iConstant;
        MainDB.SubmitChanges();
        // Same as for events: a re-registered method survives cleanup, and this needs
        // m_pOldRegNodeTypeMethods to be loaded.
        m_pOldRegNodeTypeMethods.Remove(pNodeTypeMethod);

        return pNodeTypeMethod;
      }
      catch (Exception e)
      {
        throw new Exception(String.Format("[ RegisterNodeTypeMethod - NodeType: \"{0}-{1}\", " +
                                                                   "Method: \"{2}-{3}\", " +
                                                                   "ControlEvent: \"{4}\"\n" +
                                                            "---------------------------------------------------\n" +
                                                            "{5}",
                                                 pNodeType.NodeTypeID, pNodeType.Name,
                                                 pMethod.MethodID, pMethod.Name,
                                                 pControlEvent.Name, e.Message));
      }
    }

    internal NodeTypeMethod RegisterNodeTypeMethod(NodeType pNodeType, Method pMethod)
    {
      return RegisterNodeTypeMethod(pNodeType, pMethod, null, TermComparator.Equal, 0);
    }

    /// <summary>
    /// Registers the default eventalarm type for a specific event - Now also registers the default termtemplate config for the event
    /// Events MUST be registered with RegisterNodeTypeEvent() before calling this method
    /// </summary>
    /// <param name="eEventID">Reserved event ID</param>
    /// <param name="eType">Global alarm type</param>
    protected void RegisterDefaultEventAlarmType(ReservedEvent eEventID, GlobalAlarmType eType)
    {
      RegisterDefaultEventAlarmType(MainDB.Events.GetReservedEvent(eEventID), MainDB.AlarmTypes.GetGlobalAlarmType(eType));
    }

    /// <summary>
    /// Registers the default eventalarm type for a specific event - Now also registers the default termtemplate config for the event
    /// Events MUST be registered with RegisterNodeTypeEvent() before calling this method
    /// </summary>
    /// <param name="pEvent"></param>
    /// <param name="pAlarmType"></param>
    protected void RegisterDefaultEventAlarmType(Event pEvent, AlarmType pAlarmType)
    {
      try
      {
        // Find all nodetypes registered with the specific event
        var pNodetypes = (from nte in MainDB.NodeTypeEvents
                          where nte.Event == pEvent
                             && nte.NodeType.DeviceType == DeviceTypeObject
                             && nte.IsDeleted == false
                          select nte.NodeType);

        // Die if no nodetypes registered.  Use the new RegisterDefaultTermTemplateConfig() instead
        if (pNodetypes.Any() == false)
          throw new Exception("NodeTypeEvents needs to be registered before using RegisterDefaultEventAlarmType");

        // Register the Definition for the event for each nodetype
        foreach (NodeType pNodeType in pNodetypes)
        {
          RegisterDefaultTermTemplateConfig(pNodeType, pEvent, pAlarmType);
        }
      }
      catch (Exception e)
      {
        throw new Exception(String.Format("[ RegisterDefaultEventAlarmType - Event: \"{0}-{1}\", " +
                                                                            "AlarmType: \"{2}\" ]\n" +
                                                                    "---------------------------------------------------\n" +
                                                                    "{3}",
                                                         pEvent.EventID, pEvent.Name,
                                                         pAlarmType.Name, e.Message));
      }
    }

    /// <summary>
    /// Register a TermTemplateConfig for a nodetype and event
    /// </summary>
    /// <param name="pNodeType"></param>
    /// <param name="pEvent"></param>
    /// <param name="pAlarmType"></param>
    /// <returns></returns>
    protected TermTemplateConfig RegisterDefaultTermTemplateConfig(NodeType pNodeType, Event pEvent, AlarmType pAlarmType, TermComparator eComparator, int iConstant, int iDecDelay, int iIncDelay, bool bLog, bool bShowInGraphics, int? iPriority, int? iSymbolID, bool bShowInMap)
    {
      TermTemplate pTemplate = GetDefaultTermTemplate();
      TermTemplateConfig pConfig = MainDB.TermTemplateConfigs.Where(c => c.TermTemplate == pTemplate && c.NodeType == pNodeType && c.Event == pEvent && !c.IsDeleted).FirstOrDefault();
      if (pConfig == null)
      {
        pConfig = new TermTemplateConfig();
        pConfig.TermTemplate  = pTemplate;
        pConfig.NodeType      = pNodeType;
        pConfig.Event         = pEvent;
        pConfig.AlarmType     = pAlarmType;
        MainDB.TermTemplateConfigs.InsertOnSubmit(pConfig);
      }
      pConfig.AlarmType     = pAlarmType;
      pConfig.Comparator    = eComparator;
      pConfig.Constant      = iConstant;
      pConfig.DecDelay      = iDecDelay;
      pConfig.IncDelay      = iIncDelay;
      pConfig.Log           = bLog;
      pConfig.ShowInGraphics = bShowInGraphics;
      pConfig.Priority      = iPriority;
      pConfig.SymbolID      = iSymbolID;
      pConfig.ShowInMap     = bShowInMap;
      MainDB.SubmitChanges();
      return pConfig;
    }

    protected TermTemplateConfig RegisterDefaultTermTemplateConfig(NodeType pNodeType, Event pEvent, AlarmType pAlarmType)
    {
      return RegisterDefaultTermTemplateConfig(pNodeType, pEvent, pAlarmType, TermComparator.Equal, pEvent.DefaultValue, 0, 0, false, false, null, null, false);
    }

    protected TermTemplateConfig RegisterDefaultTermTemplateConfig(NodeType pNodeType, Event pEvent, AlarmType pAlarmType, TermComparator eComparator, int iConstant, int iDecDelay, int iIncDelay, bool bLog, bool bShowInGraphics, int? iPriority, int? iSymbolID)
    {
      return RegisterDefaultTermTemplateConfig(pNodeType, pEvent, pAlarmType, eComparator, iConstant, iDecDelay, iIncDelay, bLog, bShowInGraphics, iPriority, iSymbolID, false);
    }


    protected TermTemplateConfig RegisterDefaultTermTemplateConfig(NodeType pNodeType, Event pEvent, GlobalAlarmType eType)
    {
      return RegisterDefaultTermTemplateConfig(pNodeType, pEvent, MainDB.AlarmTypes.GetGlobalAlarmType(eType),
        TermComparator.Equal, pEvent.DefaultValue, 0, 0, false, false, null, null, false);
    }

    protected TermTemplateConfig RegisterDefaultTermTemplateConfig(NodeType pNodeType, Event pEvent, GlobalAlarmType eType, TermComparator eComparator, int iConstant, int iDecDelay, int iIncDelay, bool bLog, bool bShowInGraphics, int? iPriority, int? iSymbolID)
    {
      return RegisterDefaultTermTemplateConfig(pNodeType, pEvent, eType, eComparator, iConstant, iDecDelay, iIncDelay, bLog, bShowInGraphics, iPriority, iSymbolID, false);
    }

    protected TermTemplateConfig RegisterDefaultTermTemplateConfig(NodeType pNodeType, Event pEvent, GlobalAlarmType eType, TermComparator eComparator, int iConstant, int iDecDelay, int iIncDelay, bool bLog, bool bShowInGraphics, int? iPriority, int? iSymbolID, bool bShowInMap)
    {
      return RegisterDefaultTermTemplateConfig(pNodeType, pEvent, MainDB.AlarmTypes.GetGlobalAlarmType(eType), eComparator, iConstant, iDecDelay, iIncDelay, bLog, bShowInGraphics, iPriority, iSymbolID, bShowInMap);
    }


    /// <summary>
    /// Get devicetypes default term template. Fetch from db or create new in database.
    /// </summary>
    /// <returns></returns>
    protected TermTemplate GetDefaultTermTemplate()
    {
      if (m_pDefaultTermTemplate != null)
        return m_pDefaultTermTemplate;

      TermTemplate pTemplate = MainDB.TermTemplates.Where(t => t.DeviceType == DeviceTypeObject && t.IsDefault && !t.IsDeleted).FirstOrDefault();
      if (pTemplate == null)
      {
        pTemplate = new TermTemplate();
        pTemplate.DeviceType = DeviceTypeObject;
        pTemplate.Folder = null;
        pTemplate.IsDefault = true;
        pTemplate.Name = DeviceTypeObject.Name;
        pTemplate.SegmentationProfile = null;
        MainDB.TermTemplates.InsertOnSubmit(pTemplate);
        MainDB.SubmitChanges();
      }
      m_pDefaultTermTemplate = pTemplate;
      return pTemplate;
    }

    /// <summary>
    /// Register a file as a deviceType resource, using the devides original filename
    /// </summary>
    protected void RegisterDeviceTypeResource(string strResourceName, string strFileName)
    {
      string strExeDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
      string[] arFileNames = Directory.GetFiles(strExeDirectory, strFileName);
      // When the file is not next to the exe, the search climbs up to four parent levels, or stops
      // at a folder whose parent is named "Devices", and searches that tree recursively. The first
      // match is used.
      if (arFileNames.Length == 0) // Workaround for finding widgets in Visual Studio debug mode
      {
        DirectoryInfo pCurrDir = Directory.GetParent(strExeDirectory);
        int iRetry = 4;
        while (iRetry-- > 0)
        {
          if (pCurrDir.Parent == null || pCurrDir.Parent.Name == "Devices") break;
          pCurrDir = pCurrDir.Parent;
        }
        strExeDirectory = pCurrDir.FullName;
        arFileNames = Directory.GetFiles(strExeDirectory, strFileName, SearchOption.AllDirectories);
      }
      if (arFileNames.Length == 0) 
        throw new FileNotFoundException(string.Empty, strFileName);
      MainDB.DeviceTypeResources.SaveDeviceTypeResource(DeviceTypeObject, strResourceName, arFileNames[0]);
      MainDB.SubmitChanges();
    }

    /// <summary>
    /// Register a file as a deviceType resource, using the devides original filename
    /// </summary>
    protected void RegisterDeviceTypeResource(string strFileName)
    {
      RegisterDeviceTypeResource(strFileName, strFileName);
    }

    #endregion

    #region Synchronizing

    /// <summary>
    /// Is this node root of a syncing operation
    /// </summary>
    protected bool IsRootOfSync(Node pNode)
    {
      return SyncRootNodes.ContainsKey(pNode.Pk);
    }

    /// <summary>
    /// True if the node is syncing
    /// </summary>
    public bool IsNodeSyncing(Node pNode)
    {
      foreach (Node pSyncRoot in SyncRootNodes.Values)
        if (pNode.TreePath.StartsWith(pSyncRoot.TreePath))
          return true;

      return false;
    }

    /// <summary>
    /// Must be implemented by device, used when configs changes to check if resync is needed
    /// In most cases call ShouldSync_Base() and and it's your own checks with OR (||) to avoid unneccesary syncs
    /// </summary>
    internal abstract bool ShouldSync(Node pParentNode);


    /// <summary>
    /// Allows syncing to be disabled
    /// </summary>
    public bool SyncDisabled { get; set; } //Allow to disable syncing to avoid clearing values

    /// <summary>
    /// Begin synchronizing the device (undefine all nodes)
    /// </summary>
    protected void BeginSync()
    {
      BeginSync(RootNode);
    }

    /// <summary>
    /// Begin syncing using pRoot as root node (undefine all nodes)
    /// </summary>
    protected void BeginSync(Node pRoot)
    {
      if (!ShouldSync(pRoot))
        return;

      DebugLog(String.Format("Begin Sync on '{0}'", pRoot.Name), DebugLevel.Info);

      // A root-level sync drops the whole status cache. A branch sync clears only the initialized,
      // enabled nodes in that branch.
      if (pRoot == RootNode)
      {
        m_pAlarmEngine.ClearEventStatusCache(); //All event values must be discarded when all nodes are undefined
      }
      else
      {
        foreach (Node pNode in MainDB.Nodes.GetBranch(pRoot).Where(n => !n.IsDeleted && n.Enabled && n.Init)) // Clear cache for init nodes in branch
          m_pAlarmEngine.ClearEventStatusCache(pNode);
      }

      try
      {
        // The delayed task only logs when undefining takes over two minutes. It is cancelled once
        // the call returns, so the log line is written only for slow calls.
        CancellationTokenSource cts = new CancellationTokenSource();
        Task.Delay(TimeSpan.FromMinutes(2), cts.Token).ContinueWith((log) =>
        {
          DebugLog(string.Format("SpUndefineNodes is taking more than two minutes, will stop at 5 mins."), DebugLevel.Trace);
        }, cts.Token);

        MainDB.SpUndefineNodes(pRoot.TreePath, MainDB.Events.GetReservedEvent(ReservedEvent.Undefined).Pk, MainDB.Events.GetReservedEvent(ReservedEvent.Undefined).ModePriority);
        cts.Cancel();
      }
      catch (TaskCanceledException) { }

      // A node inside a branch that is already syncing is not added as a separate sync root.
      if (!IsNodeSyncing(pRoot))
        SyncRootNodes[pRoot.Pk] = pRoot;
    }

    /// <summary>
    /// Validate history, pop new events and finisha a resync (if device has synced)
    /// </summary>
    protected void EndSync(Node pRoot, bool bRecursive = true, bool bResetValues = true)
    {
      // Pop new pending events to io
      MainDB.SpDefineNodes(pRoot.TreePath, MainDB.Events.GetReservedEvent(ReservedEvent.Undefined).Pk, bRecursive, bResetValues);
      
      SyncRootNodes.Remove(pRoot.Pk);

      // When the sync is not recursive, each undeleted child becomes a sync root of its own, and
      // stays syncing until its own EndSync.
      if (!bRecursive) // Resync childs as well?
      {
        DebugLog(String.Format("End Sync on '{0}' (child nodes not included)", pRoot.Name), DebugLevel.Info);
        foreach (Node pNode in pRoot.ChildNodes.NotDeleted())
        {
          DebugLog(String.Format("Continuing Sync on child node '{0}'", pNode.Name), DebugLevel.Info);
          SyncRootNodes[pNode.Pk] = pNode;
        }
      }
      else
      {
        DebugLog(String.Format("End Sync on '{0}'", pRoot.Name), DebugLevel.Info);
      }
    }

    protected void EndSync()
    {
      EndSync(RootNode);
    }

    #endregion
  }
}
