/*
 * Sets up statuses for the subtree under a root node. Callers create the processor with InitSetup,
 * may attach an error callback, then call PerformStatusSetup. It loads the root and the
 * non-deleted nodes below it, sets up terms for each node, then undefines and initialises the
 * nodes through the data context. Errors are logged and passed to the callback with the node PK,
 * or null when no single node is at fault. StatusResolver maps status properties, including
 * aliases, to event rows. TermTemplateLocator finds the term template config for an event and node
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Status.Engine
{
    internal partial class StatusSetupProvider : IStatusSetupProcessor
    {
        private readonly IUnisonDataContextFactory _factory;
        private readonly int _rootNodePk;
        private Action<int?, Exception> _errorHandler;
        private string _rootTreePath;
        private TermTemplateLocator _termTemplateLocator;
        private List<NodeEssence> _nodes;

        private StatusSetupProvider(IUnisonDataContextFactory factory, int rootNodePk)
        {
            _factory = factory;
            _rootNodePk = rootNodePk;
        }

        internal static IStatusSetupProcessor InitSetup(IUnisonDataContextFactory factory, int rootNodePk)
        {
            return new StatusSetupProvider(factory, rootNodePk);
        }

        public IStatusSetupProcessor WithErrorHandler(Action<int?, Exception> errorHandler)
        {
            _errorHandler = errorHandler;
            return this;
        }

        public void PerformStatusSetup()
        {
            try
            {
                // A root that is missing or deleted ends setup quietly, with no log and no error
                // callback.
                if (!Initialise())
                {
                    return;
                }

                // Terms are set up first, then the nodes are undefined, then they are initialised;
                // any exception that escapes a step stops the remaining steps.
                SetupTerms();

                UndefineAll();

                InitAll();
            }
            catch (Exception ex)
            {
                var msg = $"Unexpected exception setting up statuses for treepath <{_rootTreePath}>: {ex}";
                SupervisorLog.Error(msg, nameof(PerformStatusSetup));
                HandleError(null, ex);
            }
        }

        private void HandleError(int? pk, Exception ex)
        {
            _errorHandler?.Invoke(pk, ex);
        }

        bool Initialise()
        {
            using (var ctx = _factory.NewContext())
            {
                // Node rows are read and turned into essences while the context is open, so later
                // steps work from the in-memory list.
                var rootNode = ctx.Nodes.FirstOrDefault(n => n.Pk == _rootNodePk && !n.IsDeleted);
                if (rootNode == null) return false;

                _rootTreePath = rootNode.TreePath;
                _termTemplateLocator = new TermTemplateLocator(ctx, rootNode.DeviceFk);

                // The prefix match includes the root node itself.
                var nodes = ctx.Nodes.Where(n => !n.IsDeleted && n.TreePath.StartsWith(rootNode.TreePath)).ToList();
                _nodes = nodes.Select((n => n.ExtractEssence())).ToList();

                return true;
            }
        }

        void SetupTerms()
        {
            SupervisorLog.Info($"Processing {_nodes.Count} nodes", nameof(SetupTerms));

            var counter = 0;
            foreach (var node in _nodes)
            {
                try
                {
                    counter++;
                    // The counter is incremented before the check, so progress is logged after the
                    // 50th, 100th and each further multiple of 50 nodes.
                    if (counter % 50 == 0)
                    {
                        SupervisorLog.Debug($"Completed {counter} nodes", nameof(SetupTerms));
                    }

                    SetupTermsForNode(node);
                }
                catch (Exception ex)
                {
                    var msg = $"Unexpected exception setting up terms for treepath <{_rootTreePath}>: {ex}";
                    SupervisorLog.Error(msg, nameof(SetupTerms));
                    // A failing node is reported with its PK and the loop continues with the next
                    // node.
                    HandleError(node.Pk, ex);
                }
            }
        }

        void UndefineAll()
        {
            using (var ctx = _factory.NewContext())
            {
                try
                {
                    var undefinedStatusId = ReservedDriver.DriverSchema.StatusRepository.GetStatusDecoration<GlobalNodeStatuses>(s => s.Undefined).EventId;
                    // First throws when no matching undefined event exists; the catch below logs
                    // it and reports it with a null PK, and InitAll still runs.
                    var undefinedEventEssence = ctx.Events.First(s => s.DeviceType.DeviceTypeID == ReservedDriver.DriverSchema.Id && s.EventId == undefinedStatusId && !s.IsDeleted);
                    ctx.UndefineNodes(_rootTreePath, undefinedEventEssence.Pk, 30);
                }
                catch (Exception ex)
                {
                    var msg = $"Unexpected exception undefining nodes for treepath={_rootTreePath} : {ex}";
                    SupervisorLog.Error(msg, nameof(UndefineAll));
                    HandleError(null, ex);
                }
            }
        }

        void InitAll()
        {
            using (var ctx = _factory.NewContext())
            {
                ctx.InitNodes(_rootTreePath, true);
            }
        }
    }

    internal class StatusResolver : IStatusResolver
    {
        private readonly Dictionary<PropertyInfo, StatusDefinition> _statusDefinitions;

        /// <summary>
        /// Both schemas write into one dictionary, so for the same base property the reserved
        /// schema's entry, written second, replaces the driver's. Aliases come only from the driver
        /// schema but are applied to both.
        /// </summary>
        public StatusResolver(IUnisonDataContextFactory dataContextFactory, DriverSchema schema)
        {
            _statusDefinitions = new Dictionary<PropertyInfo, StatusDefinition>();

            using (var ctx = dataContextFactory.NewContext())
            {
                var aliases = schema.StatusRepository.AliasDecorations.ToList();

                InitializeSchema(ctx, schema, aliases);
                InitializeSchema(ctx, ReservedDriver.DriverSchema, aliases);
            }
        }

        private void InitializeSchema(IUnisonDataContext ctx, DriverSchema schema, List<PropertyDecoration<StatusAliasDecoration>> aliases)
        {
            var events = ctx.Events.Where(e => !e.IsDeleted && e.DeviceType.DeviceTypeID == schema.Id).ToList();

            foreach (var decoration in schema.StatusRepository.Decorations)
            {
                var ev = events.FirstOrDefault(e => e.EventId == decoration.Decoration.EventId);
                // A decoration with no matching event is left out, so later lookups of its
                // property throw from FindStatusDefinition.
                if (ev == null) continue;

                var statusDefinition = new StatusDefinition { Status = ev, Decoration = decoration.Decoration};
                _statusDefinitions[decoration.PropertyInfo.ToBasePropertyInfo()] = statusDefinition;

                // Add alias status bindings
                foreach (var aliasDecoration in aliases.Where(a => a.Decoration.TargetDecoration == statusDefinition.Decoration))
                {
                    // A plain alias shares the same definition object, while an inverted alias
                    // gets a copy with Invert set.
                    if (!aliasDecoration.Decoration.Invert)
                    {
                        _statusDefinitions[aliasDecoration.PropertyInfo.ToBasePropertyInfo()] = statusDefinition;
                    }
                    else
                    {
                        var inverseStatusDefinition = new StatusDefinition { Status = statusDefinition.Status, Decoration = statusDefinition.Decoration, Invert = true};
                        _statusDefinitions[aliasDecoration.PropertyInfo.ToBasePropertyInfo()] = inverseStatusDefinition;
                    }
                }
            }
        }

        public int FindStatusPk(PropertyInfo pInfo)
        {
            // Throws ArgumentException when the property has no definition.
            return FindStatusDefinition(pInfo).Status.Pk;
        }

        public PropertyInfo FindStatusPropertyInfo(int statusPk)
        {
            // Dictionary enumeration order is not defined, so with several properties mapped to
            // one status, possibly through aliases, which one is returned is not fixed; null if
            // none.
            return FindStatusPropertyInfos(statusPk).FirstOrDefault();
        }

        public IEnumerable<PropertyInfo> FindStatusPropertyInfos(int statusPk)
        {
            return _statusDefinitions
                .Where(pair => pair.Value != null &&
                               pair.Value.Status != null &&
                               pair.Value.Status.Pk == statusPk)
                .Select(pair => pair.Key);
        }

        public StatusDefinition FindStatusDefinition(PropertyInfo pInfo)
        {
            if (pInfo == null) throw new ArgumentNullException("pInfo");
            // Keys are normalised with ToBasePropertyInfo both when stored and when looked up, so
            // a property is found through any type that inherits it.
            if (_statusDefinitions.TryGetValue(pInfo.ToBasePropertyInfo(), out var def)) return def;

            var ownerType = pInfo.ReflectedType == null ? "null" : pInfo.ReflectedType.Name;
            throw new ArgumentException($"Couldn't define an event for property {pInfo.FullName()} (from {ownerType})");
        }

        public StatusDefinition FindStatusDefinition(int statusPk)
        {
            // Aliases share their target's status, so the match may be an alias entry, including
            // an inverted one; null if none.
            return _statusDefinitions.Values.FirstOrDefault(d => d.Status.Pk == statusPk);
        }
    }

    /// <summary>
    /// Locates TermTemplateConfig for Event and NodeType
    /// </summary>
    internal class TermTemplateLocator
    {
        private readonly Dictionary<int, Dictionary<int, TermTemplateConfig>> _templates;

        public TermTemplateLocator(IUnisonDataContext ctx, int devicePk)
        {
            _templates = LoadTermTemplates(ctx, devicePk);
        }

        public TermTemplateConfig Locate(int eventPk, int nodeTypePk)
        {
            // Returns null when the event or the node type has no config.
            _templates.TryGetValue(eventPk, out var dict);
            if (dict == null) return null;

            dict.TryGetValue(nodeTypePk, out var config);
            return config;
        }

        Dictionary<int, Dictionary<int, TermTemplateConfig>> LoadTermTemplates(IUnisonDataContext ctx, int devicePk)
        {
            var result = new Dictionary<int, Dictionary<int, TermTemplateConfig>>();

            var device = ctx.Devices.FirstOrDefault(d => d.Pk == devicePk);

            // Only non-deleted configs of the device's term template are loaded.
            foreach (var ttc in ctx.TermTemplateConfigs
                .Where(c => !c.IsDeleted && c.TermTemplate_fk == device.TermTemplateFk).ToList())
            {
                result.TryGetValue(ttc.Event_fk, out var perTypeDict);
                if (perTypeDict == null)
                {
                    perTypeDict = new Dictionary<int, TermTemplateConfig>();
                    result.Add(ttc.Event_fk, perTypeDict);
                }

                // a later config for the same node type replaces an earlier one
                perTypeDict[ttc.NodeType_fk] = ttc;
            }

            return result;
        }
    }

    [ExcludeFromCodeCoverage]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal class StatusRecord
    {
        public StatusDefinition Definition { get; set; }
        public StatusData Data { get; set; }
        /// <summary>
        /// True when either the system mask or the node mask applies.
        /// </summary>
        public bool Masked => SystemMasked || NodeMasked;
        public bool SystemMasked { get; set; }
        public bool NodeMasked { get; set; }
    }
}
