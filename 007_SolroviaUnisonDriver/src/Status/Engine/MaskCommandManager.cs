/*
 * Watches this driver's method-call rows and turns mask and get-mask-status calls into commands,
 * then acts on each one. At construction it loads the node type and event pairs for the driver's
 * device type and flags those whose status decoration is default-blockable; OnStart hands that map
 * and the resolver to MaskCommandHelper. Each DoWork reads calls newer than ManagerVersion and
 * builds MaskCommand objects inside one read transaction. Outside it, status queries get a
 * serialized reply, while other commands are scheduled, processed, confirmed, soft-deleted or
 * given a timed deletion. The version then advances and is confirmed to the disarm manager.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Autofac;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Data;
using Solrovia.Unison.Driver.Command.Manager;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Driver.Status.Disarm.Manager;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Status.Engine
{
    internal class MaskCommandManager : BaseManager
    {
        /// <summary>
        /// Pairs of node type and event for this driver's schema, filled once in InitializeSchema
        /// and later shared with MaskCommandHelper in OnStart.
        /// </summary>
        private readonly List<StatusNodeLink> _statusMap = new List<StatusNodeLink>();
        private readonly IUnisonDataContextFactory _contextFactory;
        private readonly IStatusResolver _statusResolver;
        private readonly IMaskCommandProcessor _maskCommandProcessor;
        private readonly ITaskScheduler _scheduler;
        private readonly StatusDisarmManager _statusDisarmManager;
        private readonly int _driverPk;
        private ILogChannel _driverLogChannel;
        /// <summary>
        /// Only changes to the MethodCall and MethodCallParam tables wake this manager.
        /// </summary>
        public override ITableChangeFilter Filter { get; } = new CustomTableChangeFilter(TableNames.MethodCall, TableNames.MethodCallParam);

        public MaskCommandManager(IUnisonDataContextFactory contextFactory, IChangeHandlerTaskRunner taskRunner, IVersionProviderService versionService,
            ILifetimeScope container, IDriverLevelCodeHandler handler, IDriverLogger driverLogger, DriverSchema schema,
            IDriverContextInfo info,
            ITaskScheduler scheduler, IStatusResolver statusResolver, IMaskCommandProcessor maskCommandProcessor)
            : base(taskRunner, versionService)
        {
            _contextFactory = contextFactory;

            _statusResolver = statusResolver;
            // The disarm manager is built here from the same factory, runner and version service,
            // and serves handler registration, disarm records and version confirmation.
            _statusDisarmManager = new StatusDisarmManager(contextFactory, taskRunner, versionService, container, handler, driverLogger);

            _scheduler = scheduler;
            _driverPk = info.DriverPk;
            _maskCommandProcessor = maskCommandProcessor;
            _driverLogChannel = driverLogger.GetChannel("Driver.Command");

            // The map is loaded in the constructor, so it is complete before OnStart passes it on.
            InitializeSchema(schema);
        }



        private void InitializeSchema(DriverSchema schema)
        {
            using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
            {
                // Keeps only node type events that are not deleted and whose node type's device
                // type ID equals the schema Id.
                _statusMap.AddRange(transaction.Context.NodeTypeEvents.Where(nte => !nte.IsDeleted && nte.NodeType.DeviceType.DeviceTypeID == schema.Id)
                    .Select(nte =>
                        new StatusNodeLink()
                        {
                            NodeTypePk = nte.NodeType_fk,
                            EventPk = nte.Event_fk,
                        }));
                transaction.Commit();
            }

            // Blockability is set after the transaction closes, from the resolver; an event with
            // no status definition counts as not blockable.
            foreach (var link in _statusMap)
            {
                var statusDefinition = _statusResolver.FindStatusDefinition(link.EventPk);
                link.IsDefaultBlockable = statusDefinition != null && statusDefinition.Decoration.IsDefaultBlockable;
            }
        }



        /// <summary>
        /// Handler tasks for a node come entirely from the disarm manager.
        /// </summary>
        protected override IEnumerable<IHandlerTask> GetHandlerTasks<TNodeType>(INodeEssence node)
        {
            return _statusDisarmManager.RegisterHandler<TNodeType>(node);
        }



        public override void OnStart()
        {
            // The helper receives the map and resolver before Activator is set.
            MaskCommandHelper.Initializer(_contextFactory, _statusMap, _statusResolver);
            Activator.Set();
        }



        public override void DoWork()
        {
            var info = GetDatabaseVersionInfo();
            // Returns when already caught up, but a ManagerVersion of 0 always runs so the first
            // pass reads everything; e.g. ManagerVersion 10 with DbVersion 10 returns, DbVersion
            // 12 proceeds.
            if (ManagerVersion > 0 && ManagerVersion >= info.DbVersion)
                return;

            // Starts from the current version; ProcessChangedCommands raises it to the highest
            // version among the mask calls it reads.
            var newCurrentVersion = ManagerVersion;
            ProcessChangedCommands(ref newCurrentVersion);
            // Takes the higher of the database version and the highest mask call version seen,
            // e.g. DbVersion 12 and a mask call at version 14 gives 14.
            ManagerVersion = Math.Max(info.DbVersion, newCurrentVersion);

            _statusDisarmManager.ConfirmVersion(ManagerVersion);
        }

        private void ProcessChangedCommands(ref long newCurrentVersion)
        {
            var maskCommands = new List<MaskCommand>();

            using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
            {
                // A call is read if it or any of its parameters changed since ManagerVersion, in
                // ascending version order.
                var updatedMethods = transaction.Context.MethodCalls
                    .Where(m => m.DeviceFk == _driverPk && (m.Version > ManagerVersion || m.MethodCallParams.Any(mcp => mcp.Version > ManagerVersion)))
                    .OrderBy(m => m.Version)
                    .ToList();

                BuildMaskCommandList(ref newCurrentVersion, updatedMethods, maskCommands);

                transaction.Commit();
            }

            // Commands run after the read transaction commits; each database step below opens its
            // own transaction.
            ProcessCommands(maskCommands);
        }

        private static void BuildMaskCommandList(ref long newDbVersion, List<MethodCall> updatedMethods, List<MaskCommand> commands)
        {
            foreach (var methodCall in updatedMethods)
            {
                // Calls that are neither mask nor get-mask-status are skipped and do not raise
                // newDbVersion.
                if ((!MaskCommandHelper.IsMaskCommand(methodCall.MethodFk)) && (!MaskCommandHelper.IsGetMaskStatusCommand(methodCall.MethodFk)))
                    continue;

                var methodParams = methodCall.MethodCallParams.ToList();
                Dictionary<int, string> paramDictionary = new Dictionary<int, string>();
                foreach (var methodParam in methodParams)
                {
                    // Keyed by parameter descriptor ID; two parameters sharing a DescID make Add
                    // throw.
                    paramDictionary.Add(methodParam.MethodParamDesc.DescID, methodParam.Value);
                }

                var maskCommand = BuildMaskCommand(methodCall, paramDictionary);
                if (maskCommand != null)
                    commands.Add(maskCommand);

                // The version contributed is the highest of the call and its parameters, e.g. call
                // 7 with parameters at 5 and 9 gives 9.
                var maxParamVersion = methodParams.Count > 0 ? Math.Max(methodParams.Max(mp => mp.Version), methodCall.Version) : methodCall.Version;
                newDbVersion = Math.Max(newDbVersion, maxParamVersion);
            }
        }

        private static MaskCommand BuildMaskCommand(MethodCall methodCall, Dictionary<int, string> paramDictionary)
        {
            MaskCommand command;
            if (MaskCommandHelper.IsGetMaskStatusCommand(methodCall.MethodFk))
            {
                // A status query carries only identity, deletion flag and response status; it gets
                // no node path or parameters and is not populated.
                command = new GetMaskStatusCommand()
                {
                    IsDeleted = methodCall.IsDeleted,
                    NodePK = methodCall.NodeFk,
                    MethodCallPk = methodCall.Pk,
                    CommandStatus = (MethodResponseStatus)methodCall.ResponseStatus
                };
            }
            else
            {
                command = new MaskCommand()
                {
                    ActivationDateTime = methodCall.ActivationDate.ToLocalTime(),
                    IsDeleted = methodCall.IsDeleted,
                    NodePath = methodCall.Node.TreePath,
                    NodePK = methodCall.NodeFk,
                    NodeTypePK = methodCall.Node.NodeTypeFk,
                    MethodCallPk = methodCall.Pk,
                    MethodPK = methodCall.MethodFk,
                    Version = methodCall.Version,
                    RawParams = paramDictionary,
                    CommandStatus = (MethodResponseStatus)methodCall.ResponseStatus,
                    CauseText = methodCall.CauseText
                };
                // Populate completes the command from its raw fields; the IsSystem, Masked,
                // MaskMode, MaskedStatusDefinitions and DueTime values read later are not set in
                // this initializer.
                MaskCommandHelper.Populate(command);
            }
            return command;
        }

        private void ProcessCommands(List<MaskCommand> commands)
        {
            foreach (var command in commands)
            {
                switch (command)
                {
                    case GetMaskStatusCommand _:
                        // Only live queries without a response are answered: the processor's block
                        // status for the node is serialized to XML and stored with status Handled.
                        if (!command.IsDeleted && command.CommandStatus == MethodResponseStatus.None)
                        {
                            var statusText = SerializeObject(typeof(BlockStatusResponse), _maskCommandProcessor.GetBlockStatusResponse(command.NodePK));
                            using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                            {
                                CommandManager.ConfirmResponse(transaction.Context, command.MethodCallPk, MethodResponseStatus.Handled, statusText);
                                transaction.Commit();
                            }
                        }
                        break;
                    default:
                        if (command.ActivationDateTime.HasValue)
                        {
                            // For a future activation an InProgressCommandAction is scheduled
                            // under the call's key, and the rest of the handling waits for a later
                            // pass.
                            if (DateTime.Now < command.ActivationDateTime)
                            {
                                _scheduler.ScheduleCommand(command.MethodCallPk.ToString(), command.ActivationDateTime.Value, new InProgressCommandAction(_contextFactory, command.MethodCallPk));
                                continue;
                            }
                        }

                        // Once the activation time has passed, an InProgress call's scheduled
                        // activation under the same key is dismissed.
                        if (command.CommandStatus == MethodResponseStatus.InProgress && command.ActivationDateTime.HasValue)
                            _scheduler.DismissCommand(command.MethodCallPk.ToString());

                        NodeDisarmRecord disarmRecord = null;
                        // The processor is skipped only for a system command that is masked and
                        // lists no masked statuses.
                        if (!command.IsSystem || !command.Masked || (command.MaskedStatusDefinitions.Length != 0))
                            disarmRecord = _maskCommandProcessor.ProcessCommand(command);

                        // Only pending calls (None or InProgress) that are not deleted get a
                        // response: Active when masked, Handled otherwise.
                        if (command.CommandStatus == MethodResponseStatus.None || command.CommandStatus == MethodResponseStatus.InProgress)
                        {
                            if (!command.IsDeleted)
                            {
                                using (var trans = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                                {
                                    CommandManager.ConfirmResponse(trans.Context, command.MethodCallPk, command.Masked ? MethodResponseStatus.Active : MethodResponseStatus.Handled, "");
                                    trans.Commit();
                                }
                            }
                        }

                        // A user custom-mode mask naming no statuses is soft-deleted in the
                        // database; the check for IsDeleted on the row keeps a second pass from
                        // saving again.
                        if (!command.IsDeleted && !command.IsSystem && (command.MaskMode == MaskMode.Custom) && command.MaskedStatusDefinitions.Length == 0) 
                        {
                            using (var transaction = UnisonDataTransaction.ReadUncommitedFor(_contextFactory.NewContext()))
                            {
                                var methodCall = transaction.Context.MethodCalls.FirstOrDefault(m => m.Pk == command.MethodCallPk && !m.IsDeleted);
                                if (methodCall != null)
                                {
                                    methodCall.IsDeleted = true;
                                    transaction.Context.SaveChanges();
                                }
                                transaction.Commit();
                            }
                        }

                        // With a due time, a deleted command cancels its scheduled entry while a
                        // live one schedules a DeleteCommandAction at DueTime; both use the call's
                        // key, the same key as the activation entry.
                        if (command.DueTime.HasValue)
                        {
                            if (command.IsDeleted)
                            {
                                _scheduler.DismissCommand(command.MethodCallPk.ToString());
                            }
                            else
                            {
                                _scheduler.ScheduleCommand(command.MethodCallPk.ToString(), command.DueTime.Value, new DeleteCommandAction(_contextFactory, command.MethodCallPk));
                            }

                        }

                        // Any disarm record from the processor is handed to the disarm manager
                        // last, after the database response and scheduling.
                        if (disarmRecord != null)
                        {
                            _statusDisarmManager.ProcessDisarmRecord(disarmRecord);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Uses DataContractSerializer when the type itself carries DataContractAttribute or the
        /// object is an IDictionary, otherwise XmlSerializer; the text is read only after the
        /// writer is disposed so all output is flushed.
        /// </summary>
        private string SerializeObject(Type type, object pObject)
        {
            var output = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(output))
            {
                if (type.IsDefined(typeof(System.Runtime.Serialization.DataContractAttribute), false) || pObject is System.Collections.IDictionary)
                {
                    var dcs = new System.Runtime.Serialization.DataContractSerializer(type);
                    dcs.WriteObject(writer, pObject);
                }
                else
                {
                    var xs = new XmlSerializer(type);
                    xs.Serialize(writer, pObject);
                }
            }
            return output.ToString();
        }
    }

    /// <summary>
    /// One event of one node type; IsDefaultBlockable is filled after loading from the event's
    /// status decoration.
    /// </summary>
    internal class StatusNodeLink
    {
        public int EventPk { get; set; }
        public int NodeTypePk { get; set; }

        public bool IsDefaultBlockable { get; set; }
    }

    /// <summary>
    /// Status state for one node: records per status definition plus at most one system mask and
    /// one node mask.
    /// </summary>
    internal class NodeStatusRecord
    {
        public int NodePk { get; set; }

        public string NodePath { get; set; }
        public ConcurrentDictionary<StatusDefinition, StatusRecord> StatusRecords { get; set; }

        public MaskCommand SystemMask { get; set; }

        public MaskCommand NodeMask { get; set; }

        public bool IsDefined { get; set; }

        /// <summary>
        /// Mask version for the node.
        /// </summary>
        public long MaskVersion { get; set; }

        public NodeStatusRecord()
        {
            StatusRecords = new ConcurrentDictionary<StatusDefinition, StatusRecord>();
            SystemMask = null;
            NodeMask = null;
        }

        /// <summary>
        /// A mask object only counts when its Masked flag is true.
        /// </summary>
        public bool HasAnyMask => HasNodeMask || HasSystemMask;

        public bool HasSystemMask
        {
            get { return SystemMask != null && SystemMask.Masked; }
        }

        public bool HasNodeMask
        {
            get { return NodeMask != null && NodeMask.Masked; }
        }

        /// <summary>
        /// Union of the masked statuses of both active masks, system first, with duplicates dropped
        /// by List.Contains equality; empty when neither mask is active.
        /// </summary>
        public IEnumerable<StatusDefinition> AllMaskedStatuses
        {
            get
            {
                var output = new List<StatusDefinition>();
                if (HasSystemMask)
                {
                    foreach (var statusDefinition in SystemMask.MaskedStatusDefinitions)
                        if (!output.Contains(statusDefinition))
                            output.Add(statusDefinition);
                }

                if (HasNodeMask)
                {
                    foreach (var statusDefinition in NodeMask.MaskedStatusDefinitions)
                        if (!output.Contains(statusDefinition))
                            output.Add(statusDefinition);
                }

                return output;
            }
        }
    }


    /// <summary>
    /// Read-only status snapshot set once through the constructor.
    /// </summary>
    internal class RecordedStatus : IStatusRecord
    {
        public int NodePk { get; }
        public string NodeName { get; }
        public int StatusPk { get; }
        public string StatusName { get; }

        public string NodeLabel { get; }

        public RecordedStatus(int nodePk, string nodeName, string nodeLabel, int statusPk, string statusName)
        {
            NodePk = nodePk;
            NodeName = nodeName;
            StatusPk = statusPk;
            StatusName = statusName;
            NodeLabel = nodeLabel;
        }
    }
}
