/*
 * Reconciles the stored node tree below one root node with an incoming list of generation details.
 * Process runs a fixed order of steps. It reads the root's device, tree path and node table
 * version. It flags stored nodes the details no longer mention as deleted, and resolves node types
 * and sibling names. It then writes each node and its plain parameters, parents before children
 * and macros last. Finally it rebuilds node relations and card profile references, flagging stored
 * ones that no pass claimed as deleted. Errors go to the report builder rather than escaping, and
 * CreatedNodes, ModifiedNodes and DeletedNodes read the state Process leaves in the fields.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Macros;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Driver.Node.Generate.Reporting;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using Exception = System.Exception;

#endregion

namespace Solrovia.Unison.Driver.Node.Generate
{
    internal partial class GenerateProcessor
    {
        // Boundary Setup;

        private readonly IUnisonDataContextFactory _factory;
        /// <summary>
        /// Maps configuration classes to node type keys, and their properties to parameter keys,
        /// serialisers and relation, schedule or card profile decorations; every step below leans
        /// on it.
        /// </summary>
        private readonly IUnisonTypeResolver _unisonTypeResolver;
        /// <summary>
        /// Turns a schedule property value into a node key, which ProcessScheduleRelationsForType
        /// checks and then uses as a relation target.
        /// </summary>
        private readonly IIdResolver _scheduleIdResolver;
        /// <summary>
        /// Turns a card profile property value into a card profile key, which
        /// ResolveAndValidateCardProfilePk checks against _validCardProfileKeys.
        /// </summary>
        private readonly IIdResolver _cardProfileIdResolver;
        private readonly ILogChannel _driverLogChannel;
        /// <summary>
        /// Shared across macros: ProcessNodeRelationsForMacros sets one macro at a time and then
        /// collects its condition and action keys, so those calls must stay in that order for each
        /// macro.
        /// </summary>
        private readonly IMacroNodeLocator _macroNodeLocator;

        // State Variables

        private readonly DriverSchema _schema;
        /// <summary>
        /// Receives every failure and dirty property; Process catches exceptions and records them
        /// here instead of rethrowing.
        /// </summary>
        private readonly GenerateReportBuilder _reportBuilder;

        /// <summary>
        /// Node types of the root node's device type, loaded in Process before PreprocessDetails; a
        /// detail whose resolved type key is not in this list is dropped, and unnamed nodes take
        /// their name from it.
        /// </summary>
        private List<NodeType> _nodeTypes;

        /// <summary>
        /// Keys of nodes touched by parameter, relation or reference changes, added without
        /// checking for repeats; StackDownModifiedNodes later removes duplicates and the keys of
        /// created or deleted nodes.
        /// </summary>
        private List<int> _modifiedNodes = new List<int>();
        /// <summary>
        /// Keys of every node flagged deleted by PreprocessDetails, including descendants that were
        /// skipped because an ancestor had already been flagged.
        /// </summary>
        private readonly List<int> _deletedNodes = new List<int>();
        /// <summary>
        /// The detail with no parent; its Pk must name a stored, non-deleted node or Process stops
        /// with a failure.
        /// </summary>
        private GenerationNodeDetail _rootNode;

        /// <summary>
        /// Device type of the stored root node, used to load _nodeTypes.
        /// </summary>
        private int _deviceTypePk;
        /// <summary>
        /// Device of the stored root node; every node created by ProcessDetail is placed on it.
        /// </summary>
        private int _devicePk;
        /// <summary>
        /// Tree path of the stored root node; a stored node or relation owner counts as below the
        /// root when its path starts with this text.
        /// </summary>
        private string _rootNodeTreePath;
        /// <summary>
        /// Set from the same root tree path as _rootNodeTreePath and read by CalculateCreatedNodes.
        /// </summary>
        private string _treePath;
        /// <summary>
        /// Node table version read before any change is made; CalculateCreatedNodes treats nodes
        /// with a higher CreateVersion as created.
        /// </summary>
        private long _startVersion;
        /// <summary>
        /// Cache filled on the first read of CreatedNodes; null until then.
        /// </summary>
        private List<int> _createdNodes;
        /// <summary>
        /// Keys of all non-deleted card profiles, reloaded by each call of
        /// ProcessCardProfileReferencesForType before ResolveAndValidateCardProfilePk reads it.
        /// </summary>
        private List<int> _validCardProfileKeys;

        /// <summary>
        /// Only stores the collaborators; no database work happens until Process is called.
        /// </summary>
        public GenerateProcessor(
            IUnisonDataContextFactory factory,
            IUnisonTypeResolver unisonTypeResolver,
            IIdResolver scheduleIdResolver,
            IIdResolver cardProfileIdResolver,
            DriverSchema schema,
            GenerateReportBuilder reportBuilder,
            ILogChannel driverLogChannel,
            IMacroNodeLocator macroNodeLocator)
        {
            _factory = factory;
            _unisonTypeResolver = unisonTypeResolver;
            _scheduleIdResolver = scheduleIdResolver;
            _cardProfileIdResolver = cardProfileIdResolver;
            _reportBuilder = reportBuilder;
            _schema = schema;
            _driverLogChannel = driverLogChannel;
            _macroNodeLocator = macroNodeLocator;
        }

        /// <summary>
        /// Runs the whole generation for one set of details. The guard checks and the root lookup
        /// throw, but the outer catch turns those, and anything else that escapes, into a single
        /// DetailProcessFailure. Each node, the relation pass and the reference pass have their own
        /// catch, so one bad detail does not stop the rest. The list is changed in place, because
        /// PreprocessDetails removes details whose node type cannot be resolved.
        /// </summary>
        public void Process(IList<GenerationNodeDetail> configurations)
        {
            try
            {
                // A null list ends up as a reported failure carrying an ArgumentNullException,
                // through the outer catch, rather than as a thrown exception.
                if (configurations == null)
                {
                    throw new ArgumentNullException("configurations");
                }

                // The first detail with no parent is taken as the root, so list order decides
                // which one is chosen when there are several.
                _rootNode = configurations.FirstOrDefault(c => c.Parent == null);
                if (_rootNode == null)
                {
                    throw new ArgumentException("Configuration without a RootNode.",
                        "configurations");
                }

                using (var dataContext = _factory.NewContext())
                {
                    var dbRootNodePk = _rootNode.Pk;
                    // The root must already be stored and not flagged deleted; new nodes are only
                    // ever created below it.
                    var dbRootNode = dataContext.Nodes.FirstOrDefault(n => n.Pk == dbRootNodePk
                        && !n.IsDeleted);
                    if (dbRootNode == null)
                    {
                        throw new ArgumentException(
                            "Configuration with non-existent RootNode.", "configurations");
                    }

                    // Device type, device and tree path are copied into fields here because this
                    // context is disposed at the end of the block.
                    _deviceTypePk = dbRootNode.Device.DeviceTypeFk;
                    _devicePk = dbRootNode.DeviceFk;
                    _rootNodeTreePath = dbRootNode.TreePath;
                    // Current version of the Node table, read before anything is written;
                    // FirstOrDefault gives 0 when no row names that table, and then every node
                    // under the tree path with a CreateVersion above 0 counts as created.
                    _startVersion = dataContext.SpGetTableVersions(0)
                        .Where(h => h.TableName == TableNames.Node)
                        .Select(h => h.Version)
                        .FirstOrDefault();
                    _treePath = dbRootNode.TreePath;
                }

                using (var dataContext = _factory.NewContext())
                {
                    // A separate context loads only the node types of the root's device type,
                    // which PreprocessDetails needs to resolve details.
                    _nodeTypes = dataContext.NodeTypes.Where(nt => nt.DeviceTypeFk == _deviceTypePk)
                        .ToList();
                }

                // Existing nodes that are missing from the incoming generation details are
                // deleted, and the node types of the incoming details are resolved.
                PreprocessDetails(configurations);

                // Shared by both loops so progress counts on across normal nodes and macros; the
                // total is configurations.Count after PreprocessDetails has removed unresolved
                // details.
                var counter = 1;

                // Macros are processed last, after all other nodes.
                var macroDetails = new List<GenerationNodeDetail>();
                foreach (var gnd in configurations)
                {
                    try
                    {
                        // Macro details are held back here and processed after all others;
                        // ProcessDetail still writes a macro's parent first if that has not
                        // happened yet.
                        if (gnd.Configuration is Macro)
                        {
                            macroDetails.Add(gnd);
                            continue;
                        }

                        ProcessDetail(gnd);

                        // Progress is logged at Warning level, for example '3 of 10'; failed
                        // details do not advance the counter, so the last number can stay below
                        // the total.
                        _driverLogChannel.Warning(counter++ + " of " + configurations.Count);
                    }
                    catch (Exception ex)
                    {
                        // A new detail is reported without a node key; an existing one carries its
                        // Pk.
                        _reportBuilder.AddFailure(new DetailProcessFailure
                        {
                            NodePk = gnd.IsNew
                                ? (int?)null
                                : gnd.Pk,
                            Exception = ex,
                        });
                    }
                }

                // Macros get the same per-detail failure handling as the other nodes.
                if (macroDetails.Any()) {
                    _driverLogChannel.Info("PROCESSING MACROS");
                    foreach (var gnd in macroDetails)
                    {
                        try
                        {
                            ProcessDetail(gnd);

                            _driverLogChannel.Warning(counter++ + " of " + configurations.Count);
                        }
                        catch (Exception ex)
                        {
                            _reportBuilder.AddFailure(new DetailProcessFailure
                            {
                                NodePk = gnd.IsNew
                                    ? (int?)null
                                    : gnd.Pk,
                                Exception = ex,
                            });
                        }
                    }
                }

                _driverLogChannel.Info("NODES DONE");

                try
                {
                    // Relations run only after every node is written, because they read the
                    // ProcessedNode keys of both ends. An exception ends the relation pass and is
                    // reported as one core RelationProcessFailure; since that pass saves only at
                    // its end, none of its additions or deletions are saved.
                    ProcessRelations(_rootNodeTreePath, configurations);
                }
                catch (Exception ex)
                {
                    _reportBuilder.AddFailure(new RelationProcessFailure
                    {
                        IsCore = true,
                        NodePk = null,
                        Exception = ex,
                        SourceNodeName = string.Empty,
                        SerialisedTargetValue = string.Empty
                    });
                }

                _driverLogChannel.Warning("RELATIONS DONE");

                try
                {
                    // References use their own context and the same rule: an exception before its
                    // final save leaves all of its changes unsaved.
                    ProcessReferences(_rootNodeTreePath, configurations);
                }
                catch (Exception ex)
                {
                    _reportBuilder.AddFailure(new ReferenceProcessFailure
                    {
                        NodePk = null,
                        Exception = ex,
                    });
                }

                _driverLogChannel.Warning("REFERENCES DONE");
            }
            catch (Exception ex)
            {
                // Only the innermost exception of the chain is reported, so the messages of the
                // wrapping exceptions are dropped.
                var e = ex;
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                }

                _reportBuilder.AddFailure(new DetailProcessFailure
                {
                    NodePk = null,
                    Exception = e,
                });
            }
        }

        // This method performs two duties :
        // 1. Delete existing nodes below the root node that are not part of the incoming details.
        //      Descendants of incoming nodes that keep their children are left alone.
        // 2. Resolve the node type of every incoming detail; details whose node type cannot be
        //      resolved are reported and removed from the incoming details.
        // Finally the names of the incoming details are made unique within their parents.
        private void PreprocessDetails(IList<GenerationNodeDetail> configurations)
        {
            // Paths of nodes flagged deleted so far in this method; a later old node whose path
            // starts with one of them is counted as deleted without a database write.
            var absentTreePaths = new List<string>();
            var oldNodes = new List<Model.Entities.Node>();
            using (var dataContext = _factory.NewContext())
            {
                // Includes the root itself, since its own path matches the prefix; ordering by Pk
                // fixes the order in which old nodes are flagged below.
                var allExistingNodes = dataContext.Nodes.Where(
                    n => n.TreePath.StartsWith(_rootNodeTreePath)
                        && !n.IsDeleted).OrderBy(n => n.Pk).ToList();

                // we'll keep all of the descendants of these nodes
                var preserveNodes = new List<Model.Entities.Node>();
                // Only details that are already stored can keep children; a KeepChildren detail
                // whose Pk matches no stored node is skipped.
                foreach (var cfgNode in configurations.Where(n => n.KeepChildren))
                {
                    var existingNode = allExistingNodes.FirstOrDefault(n => n.Pk == cfgNode.Pk);
                    if (existingNode == null)
                    {
                        continue;
                    }

                    // Strict descendants only: the node itself is excluded, so it survives only by
                    // appearing among the details.
                    var existingChildren = allExistingNodes.Where(
                        n1 => n1.TreePath.StartsWith(existingNode.TreePath)
                            && n1.TreePath != existingNode.TreePath).ToList();

                    preserveNodes.AddRange(existingChildren);
                }

                // Existing nodes that aren't defined in the generation details are to be removed.
                foreach (var node in allExistingNodes.Except(preserveNodes))
                {
                    // A stored node survives when any detail carries its Pk. For example, with
                    // root 1 and stored children 2 and 3, details for 1 and 2 leave only node 3 to
                    // be flagged.
                    if (configurations.Any(c => c.Pk == node.Pk))
                    {
                        continue;
                    }

                    oldNodes.Add(node);
                }
            }

            // Old nodes come in Pk order, so the skip below applies only to descendants that come
            // after an ancestor already flagged in this loop.
            foreach (var oldNode in oldNodes)
            {
                // Nodes beneath an already deleted ancestor are not deleted again.
                if (absentTreePaths.Any(tp => oldNode.TreePath.StartsWith(tp)))
                {
                    _driverLogChannel.Debug(
                        $"Deleted Node {oldNode.Pk} - '{oldNode.Name}' " +
                        "- ancestor removal already resulted in delete");
                    continue;
                }

                // Each flag is saved at once, so an exception part way through leaves the earlier
                // nodes flagged and ends Process through its outer catch.
                using (var dataContext = _factory.NewContext())
                {
                    // a new data context for each deleted node
                    var oldNodeRecord =
                        dataContext.Nodes.First(n => n.Pk == oldNode.Pk);
                    oldNodeRecord.IsDeleted = true;

                    dataContext.SaveChanges();
                }

                _driverLogChannel.Debug(
                    $"Deleted Node {oldNode.Pk} - '{oldNode.Name}'");

                absentTreePaths.Add(oldNode.TreePath);
            }

            // Skipped descendants are included, so DeletedNodes lists every node under a removed
            // branch.
            _deletedNodes.AddRange(oldNodes.Select(n => n.Pk));

            _driverLogChannel.Info("OLD NODES DONE: " + oldNodes.Count + " DELETED");

            // Details without a known node type are removed from the incoming details.
            var removeOldSiblings = new List<GenerationNodeDetail>();
            foreach (var gde in configurations)
            {
                // Resolution uses the runtime type of each configuration object, and a key is
                // accepted only when it also belongs to the root device type's node types.
                var cType = gde.Configuration.GetType();
                var nodeTypePk = _unisonTypeResolver.ResolveKeyFromType(cType);

                if (!nodeTypePk.HasValue)
                {
                    removeOldSiblings.Add(gde);
                    _reportBuilder.AddFailure(new NodeTypeProcessFailure
                    {
                        ConfigurationClass = cType,
                        Exception = new Exception("Unresolved NodeType Pk for Type " +
                            cType.FullName),
                    });
                }
                else if ((_nodeTypes.FirstOrDefault(nt => nt.Pk == nodeTypePk.Value) == null))
                {
                    removeOldSiblings.Add(gde);
                    _reportBuilder.AddFailure(new NodeTypeProcessFailure
                    {
                        ConfigurationClass = cType,
                        Exception =
                            new Exception("Undefined NodeType for Pk '" + nodeTypePk.Value + "' (" +
                                cType.FullName + ")"),
                    });
                }
                else
                {
                    gde.NodeTypePk = nodeTypePk.Value;
                }
            }

            // Removal waits until the loop ends because the foreach is still enumerating
            // configurations; children of a removed detail stay in the list.
            removeOldSiblings.ForEach(n => configurations.Remove(n));

            // Names are settled after type resolution because unnamed details take the name of
            // their resolved node type.
            CalculateNames(_rootNode, configurations);
        }

        // Ensure that all incoming names are unique within their parent branch.
        // Existing nodes that keep their name are treated as sacrosanct.  Other nodes get their
        // names validated against those, and an existing node whose old name has been taken by
        // another node is renamed in the database.
        private void CalculateNames(GenerationNodeDetail root,
            IList<GenerationNodeDetail> configurations)
        {
            // Depth-first walk from the root: each popped detail is a parent whose direct children
            // are named as one sibling group.
            var worklist = new Stack<GenerationNodeDetail>();
            worklist.Push(root);
            while (worklist.Count > 0)
            {
                var parent = worklist.Pop();
                // Children are matched by reference to the popped detail, scanning the full list
                // each time; a detail whose Parent chain does not lead to the root is never
                // visited.
                var children = configurations.Where(c => c.Parent == parent).ToList();
                if (!children.Any())
                {
                    continue;
                }

                foreach (var c in children)
                {
                    worklist.Push(c);
                }

                // Existing nodes whose name doesn't change are immutable, all others are mutable.
                var immutableNodes =
                    children.Where(n => !n.IsNew && n.ExistingNode.Name == n.Name).ToList();
                // A new detail, or an existing one whose incoming name differs from its stored
                // name, may be renamed; both lists read ExistingNode.Name, so it must be set on
                // every existing detail.
                var mutableNodes =
                    children.Where(n => n.IsNew || n.ExistingNode.Name != n.Name).ToList();

                // Nodes without a name get the name of their node type, or else of their
                // configuration class.
                foreach (var changedNode in mutableNodes.Where(n => string.IsNullOrWhiteSpace(n.Name)))
                {
                    // For example, a new detail with a blank name and a node type named 'Door'
                    // becomes 'Door', which the validator may then make unique; with no matching
                    // node type the full class name of the configuration is used.
                    var resolvedType =
                        _nodeTypes.FirstOrDefault(nt => nt.Pk == changedNode.NodeTypePk);
                    var name = resolvedType?.Name ?? changedNode.Configuration.GetType().ToString();

                    changedNode.Name = name;
                }

                // This dictionary maps the names that are known to be unique to their nodes.
                var labeledNodes = immutableNodes.ToDictionary(k => k.Name, StringComparer.OrdinalIgnoreCase);

                // used the validator because that is its job - to ensure uniqueness of names
                var validator = new NodeNameValidator();
                // labeledNodes is keyed case-insensitively, so building it throws when two kept
                // names differ only by case. When the validator renames an already captured name
                // to make room, this handler moves the matching detail to the new key; it expects
                // the original name to be a key of labeledNodes.
                validator.OnExistingNameChanged +=
                    delegate(object o, NameUpdatedArgs a)
                    {
                        // when an existing name needs to be changed to make room for the
                        // incoming name we have to modify our dictionary and change this node's Name.
                        var changedNode = labeledNodes[a.OriginalName];

                        changedNode.Name = a.NewName;

                        labeledNodes.Remove(a.OriginalName);

                        labeledNodes.Add(a.NewName, changedNode);
                    };

                // Populate the validator with the names of the immutable nodes.
                validator.InitialiseForParent(immutableNodes.Select(n => n.Name));

                // Go through all mutable nodes
                foreach (var incomingNode in mutableNodes)
                {
                    // Details with ValidateName off keep their name as given, even when a sibling
                    // already holds it.
                    if (incomingNode.ValidateName)
                    {
                        // The validator checks the name for uniqueness and returns a unique one.
                        incomingNode.Name = validator.ValidateAndCaptureName(incomingNode.Name);
                    }

                    // Now - if we don't have a node with that name already then map this node to that name.
                    if (!labeledNodes.ContainsKey(incomingNode.Name))
                    {
                        // The first detail to claim a name keeps the key, so a later duplicate
                        // from a detail that skipped validation is not mapped.
                        labeledNodes.Add(incomingNode.Name, incomingNode);
                    }
                }

                // Another node might have taken the old name of an existing node.  If that
                // has happened then we need to assign a new random name to the existing node.
                if (parent.IsNew)
                {
                    // A new parent has no stored children, so no stored name under it can clash.
                    continue;
                }

                // only existing nodes can have been affected by this problem.
                var updateableKeys = new List<int>();
                // For each existing child, looks up who now owns its stored name. For example,
                // stored child 10 named 'Door' being renamed 'Gate' while a new sibling is named
                // 'Door' gives labeledNodes['Door'] pointing at the new sibling, so node 10 is
                // listed.
                foreach (var newerNode in children.Where(n => !n.IsNew))
                {
                    if (!labeledNodes.TryGetValue(newerNode.ExistingNode.Name, out var lookupChild))
                    {
                        continue;
                    }

                    if (lookupChild.Pk != newerNode.Pk)
                    {
                        updateableKeys.Add(newerNode.Pk);
                    }
                }

                if (!updateableKeys.Any())
                {
                    continue;
                }

                // The clashing stored records get a GUID name and are saved now, so the old name
                // is no longer held by those records when ProcessDetail later writes the incoming
                // names.
                using (var dataContext = _factory.NewContext())
                {
                    var oldsiblings = dataContext.Nodes.Where(
                        n => updateableKeys.Contains(n.Pk) && !n.IsDeleted);
                    foreach (var sibling in oldsiblings)
                    {
                        sibling.Name = Guid.NewGuid().ToString();
                    }

                    dataContext.SaveChanges();
                }
            }
        }

        // This ensures that the Node and its params are correct.
        private bool ProcessDetail(GenerationNodeDetail detail)
        {
            // Writes one detail's node row and plain parameters and sets detail.ProcessedNode. The
            // result is false when the stored node is not found, a parameter property is missing
            // on the class, or the parent could not be processed; exceptions still reach Process.
            // A processed detail returns true at once, so a parent reached through a child is not
            // written twice.
            if (detail.IsProcessed)
            {
                return true;
            }

            // Parents are written first because a new node takes its ParentFk and segmentation
            // profile from the parent's ProcessedNode.
            if (detail.Parent != null && !detail.Parent.IsProcessed && !ProcessDetail(detail.Parent))
            {
                return false;
            }

            // Times this detail and logs its progress through the driver log channel.
            var sw = new DriverStopwatch("ProcessDetails", _driverLogChannel);
            sw.Start();
            sw.LogProgress("Processing Node '" + detail.Name + "'");

            var type = detail.Configuration.GetType();

            Model.Entities.Node procNode;
            // createdProcNode stays true only for an existing node not yet listed in
            // _modifiedNodes. It becomes false for a new node, whose creation is found later by
            // version, and after the first modification is recorded, so each call adds a node at
            // most once.
            var createdProcNode = true;

            List<NodeParam> nodeParams;
            Dictionary<int, PropertyInfo> immutables;
            using (var dataContext = _factory.NewContext())
            {
                if (!detail.IsNew)
                {
                    // Looked up by Pk alone, without the IsDeleted filter.
                    procNode = dataContext.Nodes.FirstOrDefault(n => n.Pk == detail.Pk);
                    if (procNode == null)
                    {
                        // Process ignores the result, so this case produces no failure report.
                        return false;
                    }

                    _driverLogChannel.Debug($"Node '{detail.Name}' - exists - updating (pk = {procNode.Pk})");
                }
                else
                {
                    // TreePath is set to an empty string and this method does not write it again.
                    procNode = new Model.Entities.Node
                    {
                        DeviceFk = _devicePk,
                        NodeTypeFk = detail.NodeTypePk,
                        ParentFk = detail.Parent.ProcessedNode.Pk,
                        SegmentationProfileFk = detail.Parent.ProcessedNode.SegmentationProfileFk,
                        TreePath = string.Empty,
                    };

                    dataContext.Nodes.Add(procNode);

                    _driverLogChannel.Debug("Node '" + detail.Name + "' being created");
                    createdProcNode = false;
                }

                // Has an existing node changed?
                if (createdProcNode)
                {
                    // A difference in any of these six fields marks the existing node modified;
                    // the values below are written either way.
                    if (procNode.Name != detail.Name
                        || procNode.Label != detail.Label
                        || procNode.Description != detail.Description
                        || procNode.NodeFlags != (int)detail.NodeFlags
                        || procNode.DesignerGroup != detail.DesignerGroup
                        || procNode.Enabled != detail.Enabled)
                    {
                        // The existing node is recorded as modified.
                        _modifiedNodes.Add(procNode.Pk);
                        createdProcNode = false;
                    }
                }

                procNode.Name = detail.Name;
                procNode.Label = detail.Label;
                procNode.Description = detail.Description;
                procNode.NodeFlags = (int)detail.NodeFlags;
                procNode.DesignerGroup = detail.DesignerGroup;
                procNode.Enabled = detail.Enabled;
                // Label and name are joined with a space: label 'A1' and name 'Door' give 'A1
                // Door', and a null label gives ' Door'.
                procNode.FullName = $"{procNode.Label} {procNode.Name}";

                // Saving here gives a new node its key, which the parameters below and every child
                // of this detail need through ProcessedNode.
                dataContext.SaveChanges();
                detail.ProcessedNode = procNode;
            }

            // Let us build up the new ParamsCollection.
            var paramPks = _unisonTypeResolver.PropertyDescriptionKeysForType(type).ToList();

            // Only parameters without a relation, schedule or card profile decoration become
            // NodeParams; the others are left to the relation and reference passes.
            nodeParams = new List<NodeParam>(paramPks.Count);
            immutables = new Dictionary<int, PropertyInfo>();

            foreach (var paramKey in paramPks)
            {
                var propertyInfo =
                    _unisonTypeResolver.ResolvePropertyInfoFromKey(paramKey);

                // Matched by name on the runtime type; if the class lacks it the method returns
                // false with the node row saved and no parameters written.
                var prop = type.GetProperties()
                    .FirstOrDefault(p => p.Name == propertyInfo.Name);

                if (prop == null)
                {
                    return false;
                }

                var nrd = _unisonTypeResolver.PropertyRelationData(propertyInfo);
                var sd = _unisonTypeResolver.PropertyScheduleData(propertyInfo);
                var cp = _unisonTypeResolver.PropertyCardProfileData(propertyInfo);

                if (nrd == null && sd == null && cp == null)
                {
                    var serialiser = _unisonTypeResolver.ResolvePropertySerialserFromKey(paramKey);
                    // The property value is turned into its stored text by the serialiser
                    // registered for this key.
                    var serialized = serialiser.Invoke(prop.GetValue(detail.Configuration));

                    nodeParams.Add(new NodeParam
                    {
                        NodeTypeParamDesc_fk = paramKey,
                        Node_fk = detail.ProcessedNode.Pk,
                        Value = serialized
                    });

                    // Immutable plain parameters are remembered by key for the comparison below.
                    if (detail.Immutables.Contains(propertyInfo))
                    {
                        immutables.Add(paramKey, propertyInfo);
                    }
                }
            }

            using (var dataContext = _factory.NewContext())
            {
                List<NodeParam> dbNodeParams = null;
                // Only existing nodes have stored parameters to compare; for a new node every
                // parameter is inserted.
                if (!detail.IsNew)
                {
                    dbNodeParams = dataContext.NodeParams.Where(
                        np => np.Node_fk == detail.Pk && !np.IsDeleted).ToList();
                }

                foreach (var nodeParameter in nodeParams)
                {
                    // Parameters that don't exist in the database yet are added.
                    var foundParam = false;

                    // Immutable values are not overwritten, but a changed value is reported
                    // as a dirty property.
                    var isClobberable = immutables.ContainsKey(nodeParameter.NodeTypeParamDesc_fk);

                    // A stored parameter is matched by its description key; stored parameters with
                    // no incoming counterpart are left unchanged.
                    if (dbNodeParams != null && dbNodeParams.Any())
                    {
                        var dbParam = dbNodeParams.FirstOrDefault(
                            np =>
                                np.NodeTypeParamDesc_fk ==
                                nodeParameter.NodeTypeParamDesc_fk);

                        if (dbParam != null)
                        {
                            foundParam = true;

                            // A changed value marks an existing node modified even when the
                            // parameter is immutable and will not be written.
                            if (dbParam.Value != nodeParameter.Value)
                            {
                                _driverLogChannel.Debug($"Node {procNode.Pk} - existing parameter {dbParam.NodeTypeParamDesc.Name} ({dbParam.Pk}) being modified from '{dbParam.Value}' to '{nodeParameter.Value}'");

                                if (createdProcNode)
                                {
                                    _modifiedNodes.Add(procNode.Pk);
                                    createdProcNode = false;
                                }
                            }

                            // Immutable parameter: the stored value stays, and any difference is
                            // reported as a dirty property instead of being written.
                            if (isClobberable)
                            {
                                if (dbParam.Value != nodeParameter.Value)
                                {
                                    _reportBuilder.AddDirtyProperty(new DirtyProperty
                                    {
                                        NodePk = procNode.Pk,
                                        PropertyInfo =
                                            immutables[
                                                nodeParameter.NodeTypeParamDesc_fk],
                                    });
                                }

                                continue;
                            }

                            // Updates the tracked entity; the change is saved with the rest below.
                            dbParam.Value = nodeParameter.Value;
                        }
                    }

                    if (!foundParam)
                    {
                        dataContext.NodeParams.Add(nodeParameter);
                    }
                }

                // One save covers all parameter inserts and updates of this node.
                dataContext.SaveChanges();
            }

            return true;
        }

        // Ensure that the Relations tables contains the correct set of pointers.
        private void ProcessRelations(string rootTreePath, IList<GenerationNodeDetail> configurations)
        {
            // Runs each relation kind once per distinct configuration type, collecting keys of
            // relations still wanted, then flags every other stored relation owned by a node under
            // the root as deleted. Relations added during the pass are unsaved, and the deletion
            // query reads stored rows only, so they are not flagged. Everything is saved once at
            // the end.
            using (var dataContext = _factory.NewContext())
            {
                var modifiedRelations = new List<int>();
                foreach (var configurationType in ProcessedNodeGenerationHelpers.DistinctNodeTypes(
                    configurations))
                {
                    var nodeRelations = new List<Tuple<PropertyInfo, INodeRelationDecoration>>();
                    _unisonTypeResolver.PropertyDescriptionInfosForType(configurationType)
                        .ToList()
                        .ForEach(p =>
                        {
                            var relation = _unisonTypeResolver.PropertyRelationData(p);
                            if (relation != null)
                            {
                                nodeRelations.Add(Tuple.Create(p, relation));
                            }
                        });

                    if (nodeRelations.Count > 0)
                    {
                        var nodeRelationModifications = ProcessNodeRelationsForType(dataContext,
                            configurationType, nodeRelations, configurations);
                        modifiedRelations.AddRange(nodeRelationModifications);
                    }

                    var scheduleRelations = new List<Tuple<PropertyInfo, IScheduleRelationDecoration>>();
                    _unisonTypeResolver.PropertyDescriptionInfosForType(configurationType)
                        .ToList()
                        .ForEach(p =>
                        {
                            var scheduleRelation = _unisonTypeResolver.PropertyScheduleData(p);
                            if (scheduleRelation != null)
                            {
                                scheduleRelations.Add(Tuple.Create(p, scheduleRelation));
                            }
                        });

                    if (scheduleRelations.Count > 0)
                    {
                        var scheduleRelationModifications = ProcessScheduleRelationsForType(dataContext,
                            configurationType, scheduleRelations, configurations);
                        modifiedRelations.AddRange(scheduleRelationModifications);
                    }

                    // Macros relate to the nodes their conditions and actions point at.
                    if (typeof(Macro).IsAssignableFrom(configurationType))
                    {
                        // Every type assignable to Macro also gets macro relations, alongside any
                        // decorated relation properties of the same type.
                        var macroRelationModifications = ProcessNodeRelationsForMacros(dataContext,
                            configurationType, configurations);
                        modifiedRelations.AddRange(macroRelationModifications);
                    }
                }

                // Relations below the root node that were not found or created above are deleted.
                foreach (var relation in dataContext.NodeRelations.Where(rel =>
                        rel.OwnerNode.TreePath.StartsWith(rootTreePath)
                        && !rel.IsDeleted)
                    .ToList())
                {
                    // For example, stored relations 4, 5 and 6 under the root with 4 and 6
                    // collected above leave 5 flagged deleted and its owner listed as modified.
                    if (!modifiedRelations.Contains(relation.Pk))
                    {
                        relation.IsDeleted = true;
                        _modifiedNodes.Add(relation.OwnerNodeFk);
                    }
                }

                dataContext.SaveChanges();
            }
        }

        private void ProcessReferences(string rootTreePath, IList<GenerationNodeDetail> configurations)
        {
            // Follows ProcessRelations for card profile references: keys of references still
            // wanted are collected, and stored references under the root not among them are
            // flagged deleted and their owners listed as modified.
            using (var dataContext = _factory.NewContext())
            {
                var modifiedRelations = new List<int>();
                foreach (var configurationType in ProcessedNodeGenerationHelpers.DistinctNodeTypes(
                    configurations))
                {
                    var cardProfileReferences = new List<Tuple<PropertyInfo, ICardProfileRelationDecoration>>();
                    _unisonTypeResolver.PropertyDescriptionInfosForType(configurationType)
                        .ToList()
                        .ForEach(p =>
                        {
                            var nodeReference = _unisonTypeResolver.PropertyCardProfileData(p);
                            if (nodeReference != null)
                            {
                                cardProfileReferences.Add(Tuple.Create(p, nodeReference));
                            }
                        });

                    if (cardProfileReferences.Count > 0)
                    {
                        var nodeReferenceModifications = ProcessCardProfileReferencesForType(dataContext,
                            configurationType, cardProfileReferences, configurations);
                        modifiedRelations.AddRange(nodeReferenceModifications);
                    }
                }

                // References below the root node that were not found or created above are deleted.
                foreach (var nodeReference in dataContext.NodeReferences.Where(
                        r =>
                            r.Node.TreePath.StartsWith(rootTreePath) && !r.IsDeleted)
                    .ToList())
                {
                    if (!modifiedRelations.Contains(nodeReference.Pk))
                    {
                        nodeReference.IsDeleted = true;
                        _modifiedNodes.Add(nodeReference.OwnerNode_fk);
                    }
                }

                dataContext.SaveChanges();
            }
        }

        // Finds or creates the node relations of the given type and returns their keys.
        private IEnumerable<int> ProcessNodeRelationsForType(IUnisonDataContext ctx,
            Type configurationType,
            IEnumerable<Tuple<PropertyInfo, INodeRelationDecoration>> nodeRelations,
            IList<GenerationNodeDetail> configurations)
        {
            // Returns keys of stored relations to keep for one configuration type. For each
            // relation property with a parameter id, the incoming values of each detail that
            // DetailsForSpecificType returns are serialised. Immutable properties on existing
            // nodes only keep and compare stored relations; all others find or add relations
            // through BuildNodeRelations.
            var modifiedRelations = new List<int>();

            var generationDetails =
                ProcessedNodeGenerationHelpers.DetailsForSpecificType(configurations,
                    configurationType);

            foreach (var detail in nodeRelations)
            {
                var prop = detail.Item1;
                var serialiser = _unisonTypeResolver.ResolvePropertySerialserFromPropertyInfo(prop);
                var sourceParamId = _unisonTypeResolver.ResolvePropertyId(prop);

                // A property without a resolved parameter id is skipped, so its stored relations
                // are not collected and get flagged deleted.
                if (!sourceParamId.HasValue)
                {
                    continue;
                }

                var relation = detail.Item2;
                foreach (var generationDetail in generationDetails)
                {
                    // The serialised values of the relation property in the incoming data.
                    var incomingPairSource = prop.GetValue(generationDetail.Configuration);
                    // A many relationship yields one text per collection item; a single
                    // relationship always yields a one-item list.
                    var incomingPairSources = relation.IsAManyRelationship
                        ? CollectionPropertyHelper.ReadCollectionFromPropertyValue(prop, incomingPairSource)
                            .Select(o => serialiser.Invoke(o)).ToList()
                        : new List<string> { serialiser.Invoke(incomingPairSource) };

                    // Immutable properties of existing nodes keep their existing relations; a
                    // difference from the incoming values is reported as a dirty property.
                    if (!generationDetail.IsNew
                        && generationDetail.Immutables.Contains(prop))
                    {
                        // Stored values come from ExistingNode.PropertyData through the same
                        // serialiser, so both lists compare as text.
                        var existingPairSource = prop.GetValue(generationDetail.ExistingNode.PropertyData);
                        var existingPairSources = relation.IsAManyRelationship
                            ? CollectionPropertyHelper.ReadCollectionFromPropertyValue(prop, existingPairSource)
                                .Select(o => serialiser.Invoke(o)).ToList()
                            : new List<string> { serialiser.Invoke(existingPairSource) };

                        if (!AreEquivalent(existingPairSources, incomingPairSources))
                        {
                            _reportBuilder.AddDirtyProperty(new DirtyProperty
                            {
                                NodePk = generationDetail.ExistingNode.Pk,
                                PropertyInfo = prop,
                            });
                        }

                        // Stored relations are kept only when the stored property had values;
                        // nothing is created for an immutable property.
                        if (existingPairSources.Count > 0)
                        {
                            modifiedRelations.AddRange(GetExistingRelations(ctx, relation,
                                generationDetail, existingPairSources, configurations,
                                serialiser, sourceParamId.Value));
                        }

                        continue;
                    }

                    // Only keys of relations already stored come back; newly added ones have no
                    // key yet.
                    var newKeys = BuildNodeRelations(ctx, relation, generationDetail, incomingPairSources,
                        configurations, serialiser, sourceParamId.Value);
                    modifiedRelations.AddRange(newKeys);
                }
            }

            return modifiedRelations;
        }

        /// <summary>
        /// Treats null and empty as equal, requires equal counts, then checks that each item of
        /// list1 occurs in list2. Repeats are not counted: ['a','a','b'] and ['a','b','b'] both
        /// hold three items and every item of the first occurs in the second, so the result is
        /// true.
        /// </summary>
        private bool AreEquivalent<T>(List<T> list1, List<T> list2)
        {
            if ((list1 == null || !list1.Any()))
            {
                return !(list2 != null && list2.Any());
            }

            if ((list2 == null || !list2.Any()))
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            return list1.All(e1 => list2.Any(e2 => e2.Equals(e1)));
        }

        /// <summary>
        /// Finds, but never creates, the stored relations matching each stored value and returns
        /// their keys. A value is ignored when no target detail is located or either end lacks a
        /// positive key. A match needs owner, target, parameter id, relation type and the
        /// serialised value as Settings.
        /// </summary>
        private IEnumerable<int> GetExistingRelations(IUnisonDataContext dbContext,
            INodeRelationDecoration relation,
            GenerationNodeDetail source,
            IEnumerable<string> sourceValues,
            IList<GenerationNodeDetail> allTargets,
            PropertySerializer serialiser,
            int sourceParamId)
        {
            var keysWeAreProcessing = new List<int>();

            foreach (var sourceVal in sourceValues)
            {
                var target = LocateTarget(relation, source, sourceVal, allTargets, serialiser);
                if (target == null
                    || source.ProcessedNode.Pk <= 0
                    || target.ProcessedNode.Pk <= 0)
                {
                    continue;
                }

                var existingRelation =
                    dbContext.NodeRelations.FirstOrDefault(
                        r => r.OwnerNodeFk == source.ProcessedNode.Pk
                             && r.TargetNodeFk == target.ProcessedNode.Pk
                             && r.LocalType == sourceParamId
                             && r.GlobalType == (int)relation.RelationType
                             && (r.Settings == sourceVal)
                             && !r.IsDeleted);

                if (existingRelation != null)
                {
                    keysWeAreProcessing.Add(existingRelation.Pk);
                }
            }

            return keysWeAreProcessing;
        }

        /// <summary>
        /// For each incoming value, locates the target detail and finds or adds the relation. A
        /// value with no target is reported as a RelationProcessFailure naming the node type and
        /// parameter from the schema decorations. Only keys of relations already stored are
        /// returned.
        /// </summary>
        private IEnumerable<int> BuildNodeRelations(IUnisonDataContext dbContext,
            INodeRelationDecoration relation,
            GenerationNodeDetail source,
            IEnumerable<string> sourceValues,
            IList<GenerationNodeDetail> allTargets,
            PropertySerializer serialiser,
            int sourceParamId)
        {
            var keysWeAreProcessing = new List<int>();
            foreach (var sourceVal in sourceValues)
            {
                var target = LocateTarget(relation, source, sourceVal, allTargets,
                    serialiser);

                if (target == null)
                {
                    var sourceType = source.Configuration.GetType();
                    // First throws when the schema has no decoration for the source type or no
                    // property repository with this parameter id; such an exception ends the whole
                    // relation pass.
                    var sourceDecoration =
                        _schema.NodeTypeRepository.Decorations.First(
                            d => d.DecoratedType == sourceType);
                    var sourceProperty =
                        sourceDecoration.PropertyRepositories()
                            .First(
                                p =>
                                    p is NodeTypePropertyDecorationRepository
                                    && ((NodeTypePropertyDecorationRepository)p).MainDecoration
                                    .PropertyId == sourceParamId)
                        as NodeTypePropertyDecorationRepository;
                    _reportBuilder.AddFailure(new RelationProcessFailure
                    {
                        IsCore = false,
                        NodePk = source.IsNew
                            ? (int?)null
                            : source.Pk,
                        SourceNodeName = source.Name,
                        SourceTypeName = sourceDecoration.Decoration.Name,
                        SourceParamName = sourceProperty.MainDecoration.Name,
                        SerialisedTargetValue = sourceVal,
                        Exception =
                            new Exception("Could not locate relation for Node " + source.Name +
                                          ", param " + sourceParamId + " with value '" + sourceVal +
                                          "'"),
                    });
                    continue;
                }

                // The serialised value is stored as Settings, so a changed value produces a new
                // relation, and the old one, no longer collected, is flagged deleted.
                var key = CreateOrUpdateRelation(dbContext, source, target, relation.RelationType,
                    sourceParamId,
                    sourceVal);
                if (key != null)
                {
                    keysWeAreProcessing.Add(key.Value);
                }
            }

            return keysWeAreProcessing;
        }

        /// <summary>
        /// Returns the first detail, in list order, among DetailsForBaseType's details for the
        /// target type that lies within relation.ParentLevel of the source and whose target
        /// property serialises to sourceValue. The source's serialiser is applied to the target
        /// property as well, so both sides must serialise alike. Returns null when nothing matches.
        /// </summary>
        private GenerationNodeDetail LocateTarget(
            INodeRelationDecoration relation,
            GenerationNodeDetail source,
            string sourceValue,
            IEnumerable<GenerationNodeDetail> targets,
            PropertySerializer serialiser)
        {
            var targetPropertyInfo = relation.TargetType.GetProperty(relation.TargetPropertyName);
            return ProcessedNodeGenerationHelpers.DetailsForBaseType(targets, relation.TargetType)
                .Where(t => CommonParentLevel(source, t) <= relation.ParentLevel)
                .FirstOrDefault(
                    t => serialiser.Invoke(targetPropertyInfo.GetValue(t.Configuration)).Equals(sourceValue));
        }

        /// <summary>
        /// Counts how many steps up from the source it takes to reach a detail that is the target
        /// or one of its ancestors. Example: source S under P under R, target T under P: the source
        /// chain is S, P, R; S is not in T's chain but P is, so the result is 1. A source that is
        /// an ancestor of the target gives 0.
        /// </summary>
        private int CommonParentLevel(GenerationNodeDetail source, GenerationNodeDetail target)
        {
            if (source == null || target == null)
            {
                // int.MaxValue makes a missing end fail every ParentLevel check except one equal
                // to int.MaxValue.
                return int.MaxValue;
            }

            var sourceParentChain = new List<GenerationNodeDetail>();
            var targetParentChain = new List<GenerationNodeDetail>();

            for (var tmp = source;
                tmp != null;
                tmp = tmp.Parent) // ensures that the source itself counts as common
            {
                sourceParentChain.Add(tmp);
            }

            targetParentChain.Add(target);
            for (var tmp = target.Parent;
                tmp != null;
                tmp = tmp.Parent)
            {
                targetParentChain.Add(tmp);
            }

            // i is the number of source-chain entries passed before the first shared one.
            var i = 0;
            foreach (var sourceNode in sourceParentChain)
            {
                if (targetParentChain.IndexOf(sourceNode) >= 0)
                {
                    break;
                }

                ++i;
            }

            // With no shared ancestor the loop runs to the end and returns the length of the
            // source chain, for example 3 for S, P, R.
            return i;
        }

        /// <summary>
        /// Passes the keys of both processed nodes to the key-based overload; both details must
        /// have ProcessedNode set.
        /// </summary>
        private int? CreateOrUpdateRelation(IUnisonDataContext dataContext,
            GenerationNodeDetail source,
            GenerationNodeDetail target,
            RelationGlobalType globalType,
            int paramId,
            string setting)
        {
            return CreateOrUpdateRelation(
                dataContext,
                source.ProcessedNode.Pk,
                target.ProcessedNode.Pk,
                globalType,
                paramId,
                setting);
        }

        /// <summary>
        /// Returns the key of a matching stored relation, or adds a new unsaved relation and
        /// returns null, leaving the save to the calling pass. Non-positive keys skip the lookup
        /// and always add.
        /// </summary>
        private int? CreateOrUpdateRelation(IUnisonDataContext dataContext,
            int sourceNodePk,
            int targetNodePk,
            RelationGlobalType globalType,
            int paramId,
            string setting)
        {
            if (sourceNodePk > 0 && targetNodePk > 0)
            {
                var relation = dataContext.NodeRelations.FirstOrDefault(
                    r => r.OwnerNodeFk == sourceNodePk
                         && r.TargetNodeFk == targetNodePk
                         && r.LocalType == paramId
                         && r.GlobalType == (int)globalType
                         && r.Settings == setting
                         && !r.IsDeleted);

                if (relation != null)
                {
                    return relation.Pk;
                }
            }

            var nodeRelation = new NodeRelation
            {
                OwnerNodeFk = sourceNodePk,
                TargetNodeFk = targetNodePk,
                LocalType = paramId,
                GlobalType = (int)globalType,
                Settings = setting,
            };

            // A new relation marks its owner modified; StackDownModifiedNodes later drops the
            // owner if it was created in this run.
            _modifiedNodes.Add(sourceNodePk);

            dataContext.NodeRelations.Add(nodeRelation);
            // Null tells callers there is no key yet; the relation still escapes deletion because
            // the deletion query sees stored rows only.
            return null;
        }

        // Schedules are node relations whose target is resolved from the property value by the
        // schedule id resolver, and whose schedule type is checked against the decoration.
        // Schedule pointers that are zero or point at missing nodes are reported as dirty.
        private IEnumerable<int> ProcessScheduleRelationsForType(IUnisonDataContext dbContext,
            Type configurationType,
            IEnumerable<Tuple<PropertyInfo, IScheduleRelationDecoration>> scheduleRelations,
            IEnumerable<GenerationNodeDetail> configurations)
        {

            // Schedule type checks go through a ScheduleIdValidator built for each call from the
            // factory and schema.
            var modifiedRelations = new List<int>();
            var validator = new ScheduleIdValidator(_factory, _schema);
            // Caches whether each schedule key names a stored, non-deleted node, so a schedule
            // shared by many details is checked once per call.
            var testedScheduledKeys = new Dictionary<int, bool>();

            var generationDetails =
                ProcessedNodeGenerationHelpers.DetailsForSpecificType(configurations,
                    configurationType);

            foreach (var detail in scheduleRelations)
            {
                var prop = detail.Item1;
                var sourceParamId = _unisonTypeResolver.ResolvePropertyId(prop);
                if (!sourceParamId.HasValue)
                {
                    continue;
                }

                foreach (var generationDetail in generationDetails)
                {
                    var scheduleObj = prop.GetValue(generationDetail.Configuration);
                    // Null means no schedule is set; unless the property is immutable on an
                    // existing node, nothing is kept or created, so a stored schedule relation for
                    // it is flagged deleted.
                    var schedulePk = _scheduleIdResolver.ResolvePk(scheduleObj);
                    // A zero key is reported dirty and skipped before the immutable check, so even
                    // an immutable stored relation is not kept and gets flagged deleted.
                    if (schedulePk.HasValue && schedulePk.Value == 0)
                    {
                        _reportBuilder.AddDirtyProperty(new DirtyProperty
                        {
                            NodePk = generationDetail.ProcessedNode.Pk,
                            PropertyInfo = prop,
                        });
                        continue;
                    }

                    // cache check 1: IsPkValid, cache tested values - don't bother re-checking values.
                    if (schedulePk.HasValue)
                    {
                        // The query compares against the nullable schedulePk, which always holds a
                        // value inside this branch.
                        if (!testedScheduledKeys.TryGetValue(schedulePk.Value, out var scheduleIsValid))
                        {
                            scheduleIsValid =
                                dbContext.Nodes.Any(n => n.Pk == schedulePk && !n.IsDeleted);
                            testedScheduledKeys.Add(schedulePk.Value, scheduleIsValid);
                        }

                        if (!scheduleIsValid)
                        {
                            _reportBuilder.AddDirtyProperty(new DirtyProperty
                            {
                                NodePk = generationDetail.ProcessedNode.Pk,
                                PropertyInfo = prop,
                            });
                            continue;
                        }
                    }

                    // An immutable schedule property on an existing node keeps its stored relation
                    // whatever the incoming value; only a mismatch is reported.
                    if (!generationDetail.IsNew && generationDetail.Immutables.Contains(prop))
                    {
                        // cache check 2: check if the source has any relations already
                        var existingRelation =
                            dbContext.NodeRelations.FirstOrDefault(
                                r => r.OwnerNodeFk == generationDetail.ProcessedNode.Pk
                                     && r.LocalType == sourceParamId.Value && !r.IsDeleted);

                        // && binds tighter than ||, so this reads as (no stored relation and a
                        // positive incoming key) or (a stored relation and an incoming key that is
                        // missing or points elsewhere). For example, stored target 40 with
                        // incoming 41 is dirty; no stored relation with incoming null is not.
                        if (existingRelation == null
                            && (schedulePk.HasValue && schedulePk.Value > 0)
                            || existingRelation != null
                            && (!schedulePk.HasValue || schedulePk.Value != existingRelation.TargetNodeFk))
                        {
                            _reportBuilder.AddDirtyProperty(new DirtyProperty
                            {
                                NodePk = generationDetail.Pk,
                                PropertyInfo = prop,
                            });
                        }

                        if (existingRelation != null)
                        {
                            modifiedRelations.Add(existingRelation.Pk);
                        }

                        continue;
                    }

                    if (schedulePk != null)
                    {
                        var schdec = _unisonTypeResolver.PropertyScheduleData(prop);
                        if (schdec != null)
                        {
                            var expectedTypeId = schdec.ScheduleTypeName;
                            var actualTypeName = validator.GetScheduleTypeName(schedulePk);

                            // A schedule of the wrong or unknown type only logs a warning; no
                            // relation is kept or created, so a stored one for this property is
                            // flagged deleted.
                            if (string.IsNullOrEmpty(actualTypeName) || !actualTypeName.Equals(expectedTypeId))
                            {
                                var msg = $"Expected schedule type for {generationDetail.Name}.{prop.Name} is {expectedTypeId},\n but was {actualTypeName}. (schedule pk: {schedulePk})";
                                _driverLogChannel.Warning(msg);
                            }
                            else
                            {
                                // cache check 3 - see if ths pointer exists already
                                if (generationDetail.ProcessedNode.Pk > 0)
                                {
                                    // Matches on owner, target and parameter id only; relation
                                    // type and Settings are not compared.
                                    var existingRelation =
                                        dbContext.NodeRelations.FirstOrDefault(
                                            r => r.OwnerNodeFk ==
                                                 generationDetail.ProcessedNode.Pk &&
                                                 r.TargetNodeFk == schedulePk.Value &&
                                                 r.LocalType == sourceParamId.Value &&
                                                 !r.IsDeleted);

                                    if (existingRelation != null)
                                    {
                                        modifiedRelations.Add(existingRelation.Pk);
                                        continue;
                                    }
                                }

                                // A new schedule relation is unsaved and yields no key; Settings
                                // holds the key as invariant text, so 42 becomes '42'.
                                var nodeRelation = new NodeRelation
                                {
                                    OwnerNodeFk = generationDetail.ProcessedNode.Pk,
                                    TargetNodeFk = schedulePk.Value,
                                    LocalType = sourceParamId.Value,
                                    GlobalType = (int)RelationGlobalType.None,
                                    Settings = schedulePk.Value.ToString(CultureInfo.InvariantCulture),
                                };

                                dbContext.NodeRelations.Add(nodeRelation);
                                _modifiedNodes.Add(generationDetail.ProcessedNode.Pk);
                            }
                        }
                    }
                }
            }

            return modifiedRelations;
        }

        // Macros relate to the nodes that their conditions and actions point at; those are
        // collected by walking the macro with the IMacroNodeLocator.
        private IEnumerable<int> ProcessNodeRelationsForMacros(IUnisonDataContext ctx,
            Type configurationType,
            IList<GenerationNodeDetail> configurations)
        {
            // Builds relations from each macro to every node its conditions and actions point at.
            // A target may be a detail in this run or any stored node with that key; if neither
            // exists, a failure is reported. Relations use parameter id 0, type None and the
            // target key as Settings.
            var modifiedRelations = new List<int>();

            var generationDetails =
                ProcessedNodeGenerationHelpers.DetailsForBaseType(configurations, configurationType);

            foreach (var detail in generationDetails)
            {
                // SetMacro must come before the two Collect calls because the locator keeps the
                // current macro and its collected keys between calls.
                _macroNodeLocator.SetMacro((Macro)detail.Configuration);
                _macroNodeLocator.CollectConditionPks();
                _macroNodeLocator.CollectActionPks();

                // Uses the locator's list as is when it already is a List<int>, otherwise copies
                // it.
                var nodePks = _macroNodeLocator.Pks as List<int> ??
                              _macroNodeLocator.Pks.ToList();

                foreach (var relationTargetNodePk in nodePks)
                {
                    var target = configurations.FirstOrDefault(n => n.Pk == relationTargetNodePk);
                    Model.Entities.Node dbTarget = null;
                    if (target == null)
                    {
                        // The stored lookup has no IsDeleted filter, so a deleted node still
                        // counts as found.
                        dbTarget = ctx.Nodes.FirstOrDefault(
                            n => n.Pk == relationTargetNodePk);
                    }

                    if (target == null && dbTarget == null)
                    {
                        var sourceType = detail.Configuration.GetType();
                        var sourceDecoration =
                            _schema.NodeTypeRepository.Decorations.First(
                                d => d.DecoratedType == sourceType);
                        _reportBuilder.AddFailure(new RelationProcessFailure
                        {
                            IsCore = false,
                            NodePk = detail.IsNew
                                ? (int?)null
                                : detail.Pk,
                            SourceNodeName = detail.Name,
                            SourceTypeName = sourceDecoration.Decoration.Name,
                            SerialisedTargetValue = relationTargetNodePk.ToString(),
                            Exception =
                                new Exception("Could not locate relation for Node " + detail.Name +
                                              " with value '" + relationTargetNodePk + "'"),
                        });
                        continue;
                    }

                    // The owner key is detail.Pk; for example macro 7 pointing at nodes 12 and 15
                    // gives relations 7 to 12 with Settings '12' and 7 to 15 with Settings '15'.
                    var key = CreateOrUpdateRelation(ctx, detail.Pk, relationTargetNodePk, RelationGlobalType.None, 0,
                        relationTargetNodePk.ToString(CultureInfo.InvariantCulture));

                    if (key != null)
                    {
                        modifiedRelations.Add(key.Value);
                    }
                }
            }

            return modifiedRelations;
        }

        private IEnumerable<int> ProcessCardProfileReferencesForType(IUnisonDataContext ctx,
            Type configurationType,
            IEnumerable<Tuple<PropertyInfo, ICardProfileRelationDecoration>> cardProfileReferences,
            IEnumerable<GenerationNodeDetail> configurations)
        {
            // Returns keys of stored card profile references to keep for one configuration type,
            // following ProcessNodeRelationsForType but comparing profile keys instead of
            // serialised text.
            var modifiedRelations = new List<int>();

            // Reloaded on each call so ResolveAndValidateCardProfilePk checks against the current
            // set of non-deleted card profiles.
            _validCardProfileKeys = ctx.CardProfiles.Where(cp => !cp.IsDeleted).Select(cp => cp.Pk).ToList();

            var generationDetails =
                ProcessedNodeGenerationHelpers.DetailsForSpecificType(configurations,
                    configurationType);

            foreach (var detail in cardProfileReferences)
            {
                var prop = detail.Item1;
                var sourceParamId = _unisonTypeResolver.ResolvePropertyId(prop);
                if (!sourceParamId.HasValue)
                {
                    continue;
                }

                var nodeReference = detail.Item2;
                foreach (var generationDetail in generationDetails)
                {
                    var propIncomingValues = prop.GetValue(generationDetail.Configuration);
                    // Each incoming value resolves to a profile key, to 0 for an unknown profile,
                    // or to null when the resolver gives none.
                    var referenceSourceObjects = nodeReference.IsAManyRelationship
                        ? CollectionPropertyHelper.ReadCollectionFromPropertyValue(prop, propIncomingValues)
                            .Select(o => ResolveAndValidateCardProfilePk(o)).ToList()
                        : new List<int?> { ResolveAndValidateCardProfilePk(propIncomingValues) };

                    // Nulls are dropped, so an unset single profile leaves an empty list; for a
                    // mutable property that builds nothing and lets stored references be flagged
                    // deleted.
                    var referenceSources = referenceSourceObjects.Where(
                        r => r.HasValue).Select(r => r.Value).ToList();

                    // One zero or unknown key marks the whole property dirty and skips it. None of
                    // its references are kept in modifiedRelations, so existing ones are deleted
                    // by the caller's pass. An immutable property of an existing node goes on to
                    // the check below, which keeps its references and reports the difference.
                    if (referenceSources.Contains(0)
                        && (generationDetail.IsNew || !generationDetail.Immutables.Contains(prop)))
                    {
                        // A zero or unknown card profile is reported as a dirty property.
                        _reportBuilder.AddDirtyProperty(new DirtyProperty
                        {
                            NodePk = generationDetail.ProcessedNode.Pk,
                            PropertyInfo = prop,
                        });
                        continue;
                    }

                    // Immutable properties of existing nodes keep their existing references;
                    // a difference from the incoming values is reported as a dirty property.
                    // For new nodes and other properties the references are built.
                    if (!generationDetail.IsNew && generationDetail.Immutables.Contains(prop))
                    {
                        // Stored references are matched on owner and parameter id only, not on
                        // reference table.
                        var dbCardProfiles = ctx.NodeReferences.Where(
                            r =>
                                r.OwnerNode_fk == generationDetail.Pk
                                && r.LocalType == sourceParamId && !r.IsDeleted).ToList();

                        var existingReferenceSources = dbCardProfiles.Select(
                            r => r.ReferencePK).ToList();
                        // Key lists are compared with AreEquivalent, so stored [3, 5] and incoming
                        // [5, 3] count as equal.
                        if (!AreEquivalent(existingReferenceSources, referenceSources))
                        {
                            _reportBuilder.AddDirtyProperty(new DirtyProperty
                            {
                                NodePk = generationDetail.ExistingNode.Pk,
                                PropertyInfo = prop,
                            });
                        }

                        if (existingReferenceSources.Count > 0)
                        {
                            modifiedRelations.AddRange(
                                dbCardProfiles.Select(r => r.Pk));
                        }

                        continue;
                    }

                    // New references point at the CardProfile table by name plus each profile key.
                    var cpKeys = BuildNodeReferences<CardProfile>(ctx, generationDetail, sourceParamId.Value,
                        referenceSources);
                    modifiedRelations.AddRange(cpKeys);
                }
            }

            return modifiedRelations;
        }
        
        /// <summary>
        /// Passes null and 0 through, keeps a key that names a stored card profile and turns any
        /// other key into 0. For example, key 7 missing from _validCardProfileKeys returns 0, which
        /// the caller reports as dirty. _validCardProfileKeys must be loaded first.
        /// </summary>
        private int? ResolveAndValidateCardProfilePk(object sourceId)
        {
            var sourcePk = _cardProfileIdResolver.ResolvePk(sourceId);

            if (!sourcePk.HasValue || sourcePk.Value == 0)
            {
                return sourcePk;
            }

            if (!_validCardProfileKeys.Contains(sourcePk.Value))
            {
                return 0;
            }

            return sourcePk;
        }

        /// <summary>
        /// Finds or adds one reference per key and returns keys of references already stored; T
        /// only selects the reference table name.
        /// </summary>
        private IEnumerable<int> BuildNodeReferences<T>(IUnisonDataContext ctx,
            GenerationNodeDetail source,
            int sourceParamId,
            IEnumerable<int> referencePks)
            where T : class, IKey, IMarkDeleted
        {
            var modifiedRelations = new List<int>();

            // TableNames.ByType gives the table name stored in ReferenceTable.
            var referenceTargetName = TableNames.ByType(typeof(T));
            foreach (var sourceVal in referencePks)
            {
                var key = CreateOrUpdateReference(ctx, source.ProcessedNode, sourceParamId,
                    referenceTargetName,
                    sourceVal);
                if (key != null)
                {
                    modifiedRelations.Add(key.Value);
                }
            }

            return modifiedRelations;
        }

        /// <summary>
        /// Returns the key of a matching stored reference, or adds an unsaved one with empty
        /// Settings, marks the owner modified and returns null. A non-positive owner key skips the
        /// lookup and always adds.
        /// </summary>
        private int? CreateOrUpdateReference(IUnisonDataContext dataContext,
            Model.Entities.Node source,
            int sourceParamId,
            string referenceTable,
            int referencePk)
        {
            if (source.Pk > 0)
            {
                var reference = dataContext.NodeReferences.FirstOrDefault(
                    r =>
                        r.OwnerNode_fk == source.Pk
                        && r.LocalType == sourceParamId
                        && r.ReferenceTable == referenceTable
                        && r.ReferencePK == referencePk
                        && !r.IsDeleted);

                if (reference != null)
                {
                    return reference.Pk;
                }
            }

            var nodeReference = new NodeReference
            {
                OwnerNode_fk = source.Pk,
                LocalType = sourceParamId,
                ReferenceTable = referenceTable,
                ReferencePK = referencePk,
                Settings = string.Empty,
            };

            _modifiedNodes.Add(source.Pk);

            dataContext.NodeReferences.Add(nodeReference);
            return null;
        }

        /// <summary>
        /// Lists non-deleted nodes under the root path whose CreateVersion is above the version
        /// read at the start of Process, and caches the list in _createdNodes. Any node under that
        /// path with a higher version counts, whoever created it.
        /// </summary>
        private IEnumerable<int> CalculateCreatedNodes()
        {
            using (var dataContext = _factory.NewContext())
            {
                _createdNodes = dataContext.Nodes.Where(
                    n =>
                        n.TreePath.StartsWith(_treePath)
                        && n.CreateVersion > _startVersion
                        && n.IsDeleted == false)
                    .Select(n => n.Pk)
                    .ToList();

                return _createdNodes;
            }
        }

        /// <summary>
        /// Narrows the modified nodes to distinct keys, leaving out the nodes this run created or
        /// deleted, which are reported as such.
        /// </summary>
        private IEnumerable<int> StackDownModifiedNodes()
        {
            // For example, modified [5, 5, 9, 12] with created [12] and nothing deleted becomes
            // [5, 9]; the field itself is replaced, so later reads start from the narrowed list.
            var createdNodes = CreatedNodes.ToList();
            _modifiedNodes = _modifiedNodes.Distinct().Where(pk => !createdNodes.Contains(pk) && !_deletedNodes.Contains(pk)).ToList();
            return _modifiedNodes;
        }

        /// <summary>
        /// Computed on the first read and cached, so it should be read only after Process has
        /// finished; reading it earlier would fix an incomplete list.
        /// </summary>
        public IEnumerable<int> CreatedNodes => _createdNodes ?? CalculateCreatedNodes();
        /// <summary>
        /// Each read runs StackDownModifiedNodes, which queries created nodes the first time it is
        /// used.
        /// </summary>
        public IEnumerable<int> ModifiedNodes => StackDownModifiedNodes();
        /// <summary>
        /// Returns the same list object that PreprocessDetails fills, not a copy.
        /// </summary>
        public IEnumerable<int> DeletedNodes => _deletedNodes;
    }
}
