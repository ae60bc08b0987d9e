/*
 * Runs one structure generate for a target node and reports how it went. A caller initialises it
 * for a node, registers a staging callback and optional completion callbacks, then calls Commit.
 * Commit pauses the node, builds a NodeStage from a snapshot of the node's non-deleted tree, and
 * lets the staging callback edit it. It then passes the resulting details to GenerateProcessor,
 * records the created, modified and deleted nodes, runs status setup, and writes results to the
 * command context when one is given. Any exception becomes a report failure, and unpausing always
 * follows, publishing a version read from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Macros;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Driver.Lifetime;
using Solrovia.Unison.Driver.Node.Generate.Reporting;
using Solrovia.Unison.Driver.Status.Engine;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Node.Generate
{
    internal class Generator : IGenerationErrorReporter, IGenerator
    {
        /// <summary>
        /// Messages gathered by ReportError, kept in arrival order; each report rewrites the
        /// command result with the whole list.
        /// </summary>
        private readonly List<string> _errors = new List<string>();
        private INodeIdentifier _targetNode;
        private object _targetNodeData;
        private ICommandContext _commandContext;
        /// <summary>
        /// Staging callback run against the GenerationContext during RunGenerate; both Stage
        /// overloads store into this one field, so the last call wins.
        /// </summary>
        private Action<GenerationContext, IGenerationErrorReporter> _preparer;
        private Action _generateSuccessAction;
        private Action _generateFailureAction;
        /// <summary>
        /// Completion callback; when set, the obsolete success and failure callbacks are never
        /// invoked.
        /// </summary>
        private Action<IGenerateReport, IGenerationErrorReporter> _generateCompleteAction;
        private readonly INodeSnapshotProvider _snapshotProvider;
        /// <summary>
        /// Version object for the target node, fetched in InitialiseForNode; it may be null, which
        /// UnPause allows for.
        /// </summary>
        private IVersion _targetVersion;
        private readonly IVersionProviderService _versionProviderService;
        private readonly IUnisonDataContextFactory _unisonDataContextFactory;
        private readonly IUnisonTypeResolver _unisonTypeResolver;
        private readonly IIdResolver _scheduleIdResolver;
        private readonly IIdResolver _cardProfileIdResolver;
        private readonly IManualNodeActivator _activator;
        private readonly DriverSchema _schema;
        private readonly IGenerateEventHookRegister _generateEventActions;
        private readonly ILogChannel _driverLogChannel;
        private readonly IDriverLevelCodeHandler _driverLevelCodeHandler;
        private readonly IMacroNodeLocator _macroNodeLocator;

        public Generator(IUnisonDataContextFactory unisonDataContextFactory,
            UnisonNodeTypeResolver unisonNodeTypeResolver,
            IScheduleIdResolver scheduleIdResolver,
            ICardProfileIdResolver cardProfileIdResolver,
            INodeSnapshotProvider snapshotProvider,
            IManualNodeActivator nodeActivtor,
            DriverSchema schema,
            IVersionProviderService versionProviderService,
            IGenerateEventHookRegister eventHooks,
            IDriverLogger driverLogger,
            IDriverLevelCodeHandler driverLevelCodeHandler,
            IMacroNodeLocator macroNodeLocator)
        {
            _unisonDataContextFactory = unisonDataContextFactory;
            _unisonTypeResolver = unisonNodeTypeResolver;
            _scheduleIdResolver = scheduleIdResolver;
            _cardProfileIdResolver = cardProfileIdResolver;
            _snapshotProvider = snapshotProvider;
            _versionProviderService = versionProviderService;
            _schema = schema;
            _generateEventActions = eventHooks;
            _activator = nodeActivtor;

            _driverLogChannel = driverLogger.GetChannel("Driver.Node");
            _driverLevelCodeHandler = driverLevelCodeHandler;
            _macroNodeLocator = macroNodeLocator;

            // The shared handler is given this channel and option here, before any callback runs
            // through it.
            _driverLevelCodeHandler.SetDriverLogChannel(_driverLogChannel);
            _driverLevelCodeHandler.SetLoggingOption(LoggingOption.DriverLevelLog);
        }

        /// <summary>
        /// Returns this same instance, so setting it up and registering callbacks can be chained
        /// before Commit.
        /// </summary>
        internal IGenerator InitialiseForNode(
            INodeIdentifier targetNode,
            ICommandContext commandContext = null,
            object targetNodeConfig = null)
        {
            _targetNode = targetNode;
            _targetNodeData = targetNodeConfig;
            _commandContext = commandContext;
            _targetVersion = _versionProviderService.Get(targetNode.Pk, "NodeChangeHandler");

            return this;
        }

        /// <summary>
        /// Wraps a callback that does not need the error reporter so it fits the two-argument
        /// field.
        /// </summary>
        public IGenerator Stage(Action<IGenerationContext> preparer)
        {
            _preparer = (c, e) => preparer(c);
            return this;
        }

        public IGenerator Stage(Action<IGenerationContext, IGenerationErrorReporter> preparer)
        {
            _preparer = preparer;
            return this;
        }

        [Obsolete("Use GenerateComplete instead")]
        public IGenerator GenerateSuccess(Action action)
        {
            _generateSuccessAction = action;
            return this;
        }

        [Obsolete("Use GenerateComplete instead")]
        public IGenerator GenerateFailure(Action action)
        {
            _generateFailureAction = action;
            return this;
        }

        public IGenerator GenerateComplete(Action<IGenerateReport> action)
        {
            // The report-only callback is adapted to the two-argument form, with the reporter
            // dropped.
            _generateCompleteAction = (r, e) => action(r);
            return this;
        }

        public IGenerator GenerateComplete(Action<IGenerateReport, IGenerationErrorReporter> action)
        {
            _generateCompleteAction = action;
            return this;
        }

        public void Commit()
        {
            RunGenerate();
        }

        /// <summary>
        /// Runs in two phases: the first try does the work and turns any exception into a failure
        /// with no node key; the second builds the report and runs callbacks, with UnPause in its
        /// finally block so the node is reactivated whatever happens.
        /// </summary>
        private void RunGenerate()
        {
            var reportBuilder = new GenerateReportBuilder();

            try
            {
                // Pause sits inside the try, so if deactivation or a pause hook throws, the run
                // still records a failure and unpauses.
                Pause();

                var snapshot = _snapshotProvider.GetFor(_targetNode);

                // Nodes marked deleted are left out of the repository, while the root comes
                // straight from the snapshot; a null _targetNodeData makes the stage use the
                // root's own property data.
                var stage = new NodeStage(
                    new UnisonNodeViewRepository(snapshot.Where(n => !n.IsDeleted)),
                    snapshot.Root,
                    _targetNodeData);
                
                // Without a command context, progress reports go to a callback that does nothing.
                var context = _commandContext != null? new GenerationContext(stage, _commandContext.ConfirmProgress): new GenerationContext(stage);

                // The staging callback receives this generator as its error reporter, so
                // ReportError calls made during staging land in _errors.
                _driverLevelCodeHandler.Handle(() => _preparer(context, this), "Generator->RunGenerate");

                // Details are taken only after staging, because staging adds a detail for every
                // node it creates or touches.
                var details = stage.ToGenerationNodeDetails().ToList();
                var processor = new GenerateProcessor(_unisonDataContextFactory, _unisonTypeResolver, _scheduleIdResolver, _cardProfileIdResolver, _schema, reportBuilder, _driverLogChannel, _macroNodeLocator);
                
                processor.Process(details);

                // The node lists are copied into the report before status setup, so a status setup
                // failure cannot remove them from the report.
                reportBuilder.CreatedNodes = processor.CreatedNodes.ToArray();
                reportBuilder.DeletedNodes = processor.DeletedNodes.ToArray();
                reportBuilder.ModifiedNodes = processor.ModifiedNodes.ToArray();

                // Status setup failures are added to the report per node rather than thrown, so
                // they do not abort the run.
                StatusSetupProvider
                    .InitSetup(_unisonDataContextFactory, _targetNode.Pk)
                    .WithErrorHandler(
                        (pk, ex) => reportBuilder.AddFailure(new StatusSetupFailure {NodePk = pk, Exception = ex}))
                    .PerformStatusSetup();

                // The created, modified and deleted lists are written as comma-separated keys, for
                // example "12,15" for two created nodes.
                if (_commandContext != null)
                {
                    _commandContext.Modifier
                        .Set<IGenerateCommandResult>(p => p.Created, string.Join(",", processor.CreatedNodes))
                        .Set<IGenerateCommandResult>(p => p.Modified, string.Join(",", processor.ModifiedNodes))
                        .Set<IGenerateCommandResult>(p => p.Deleted, string.Join(",", processor.DeletedNodes))
                        .Commit();
                }

                // Taking advantage of the DriverChangeTracker notification mechanism to prod the Controller to invoke FindPrimaryDevices()
                using (var dataContext = _unisonDataContextFactory.NewContext())
                {
                    dataContext.MarkAsDirty(_targetNode.Pk);
                }
            }
            catch (Exception ex)
            {
                // A null NodePk marks a failure that belongs to the whole run rather than to one
                // node.
                reportBuilder.AddFailure(
                    new GenerateFailure
                    {
                        NodePk  = null,
                        Exception = ex
                    });

                SupervisorLog.Error("Generate fail due to exception: ", ex, "RunGenerate");
                _driverLogChannel.Error("Generate fail due to exception: ", ex);
            }
            finally
            {
                // Logged whether the run succeeded or failed.
                _driverLogChannel.Info("GENERATE COMPLETE");
            }

            try
            {
                var report = reportBuilder.Build();

                // The report counts as failed when it holds any failure, including status setup
                // failures and ones caught above.
                if (_generateCompleteAction != null)
                {
                    _driverLevelCodeHandler.Handle(() => _generateCompleteAction(report, this),
                            "RunGenerate->_generateFailureAction");
                }
                else
                {
                    // The obsolete callbacks are invoked here only when no completion callback
                    // is set.
                    if (report.Failures.Any() && _generateFailureAction != null)
                    {
                        _driverLevelCodeHandler.Handle(
                            () => _generateFailureAction(), "RunGenerate->_generateFailureAction");
                    }

                    if (!report.Failures.Any() && _generateSuccessAction != null)
                    {
                        _driverLevelCodeHandler.Handle(
                            () => _generateSuccessAction(), "RunGenerate->_generateSuccessAction");
                    }
                }
            }
            finally
            {
                // Reactivation runs even if building the report or a completion callback throws.
                UnPause();
            }
        }

        /// <summary>
        /// Without a command context, the error is neither stored nor published.
        /// </summary>
        public void ReportError(IGenerateFailure failure)
        {
            if (_commandContext != null)
            {
                // Every call commits all messages so far, newline-joined; after "a" then "b",
                // Errors holds "a\nb".
                _errors.Add(failure.Message);
                
                _commandContext.Modifier
                    .SetObject<IGenerateCommandResult>(p => p.Errors, string.Join("\n", _errors))
                    .Commit();
            }
        }

        public void ReportError(string message)
        {
            if (_commandContext != null)
            {
                _errors.Add(message);
                
                _commandContext.Modifier
                    .SetObject<IGenerateCommandResult>(p => p.Errors, string.Join("\n", _errors))
                    .Commit();
            }
        }

        /// <summary>
        /// The node is deactivated before the pause hooks run, each of which receives the target
        /// key; UnPause undoes this in reverse order.
        /// </summary>
        private void Pause()
        {
            _activator.DeactivateNode(_targetNode.Pk);

            foreach (var pauseAction in _generateEventActions.OnPauseActions)
            {
                pauseAction(_targetNode.Pk);
            }
        }

        /// <summary>
        /// The published version is the larger of the database maximum and the stored version; for
        /// example, a computed 15 against a stored 20 gives 20, which is written back. Hooks get
        /// that version before the node is reactivated with it.
        /// </summary>
        private void UnPause()
        {
            // Lets get our minimum target version
            long targetVersion = CalculateTargetVersion();
            if (_targetVersion != null)
            {
                // Is the version going to be changing? If so, we have some things to handle...
                targetVersion = Math.Max(targetVersion, _targetVersion.Version);
                _targetVersion.Update(targetVersion);
            }

            foreach (var unpauseAction in _generateEventActions.OnUnPauseActions)
            {
                unpauseAction(_targetNode.Pk, targetVersion);
            }

            _activator.ActivateNode(_targetNode.Pk, targetVersion);
        }

        /// <summary>
        /// This shouldn't really be necessary - but this code works in the code that it replaces
        /// originally I was just sending the version within my Changed command, but InvokeDriverChanged
        /// sets version to 0 if it's not explicitly set again so I've moved it here.
        /// </summary>
        private long CalculateTargetVersion()
        {
            long targetVersion;
            using (var context = _unisonDataContextFactory.NewContext())
            {
                // First throws if the target node is not in the database; RunGenerate catches
                // nothing here, because this runs from the finally block.
                var targetNode = context.Nodes.First(n => n.Pk == _targetNode.Pk);
                // Matches the target and every node whose TreePath begins with the target's
                // TreePath.
                var affectedNodeIds =
                    context.Nodes.Where(n => n.TreePath.StartsWith(targetNode.TreePath)).Select(n => n.Pk).ToList();
                // The cast to long? makes Max return null on an empty set instead of throwing,
                // which the HasValue checks below rely on.
                var maxNodeVersion = context.Nodes.Where(n => affectedNodeIds.Contains(n.Pk)).Max(n => (long?)n.Version);
                var maxPropVersion = context.NodeParams.Where(p => affectedNodeIds.Contains(p.Node_fk))
                    .Max(n => (long?)n.Version);
                var maxRelVersion = context.NodeRelations.Where(r => affectedNodeIds.Contains(r.OwnerNodeFk))
                    .Max(n => (long?)n.Version);

                // Starts at 0 and keeps the largest of the three maxima; node 12, parameter 15 and
                // no relations give 15.
                targetVersion = 0;
                if (maxNodeVersion.HasValue)
                    targetVersion = Math.Max(targetVersion, maxNodeVersion.Value);
                if (maxPropVersion.HasValue)
                    targetVersion = Math.Max(targetVersion, maxPropVersion.Value);
                if (maxRelVersion.HasValue)
                    targetVersion = Math.Max(targetVersion, maxRelVersion.Value);
            }

            return targetVersion;
        }
    }
}
