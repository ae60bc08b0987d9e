/*
 * Collects a driver's whole schema into one DriverSchema. Callers register node types, commands,
 * statuses, schedules, macros and user data through fluent or Type/PropertyInfo-based writers.
 * Each writer wraps the decoration that the matching repository of _schema returns from
 * GetOrDefault, and LoadFromTypes adds decoration and link classes found by reflection. Build
 * first lets the configured IDriverSchemaBuilder register through this instance. Then, unless that
 * builder is a ReservedSchemaBuilder, it runs passes in a fixed order: default names and icons,
 * relation serializers, alias targets, core links and alarms, macro ids, bulk-update commands, and
 * optional validation. Later passes read values written by earlier ones, so reordering them
 * changes the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Macros;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Schema.ManualWriter;
using Solrovia.Unison.Common.Schema.ProgrammaticWriter;
using Solrovia.Unison.Schema.Properties;
using ICommandSchemaWriter = Solrovia.Unison.Common.Schema.ProgrammaticWriter.ICommandSchemaWriter;
using INodeTypeSchemaWriter = Solrovia.Unison.Common.Schema.ProgrammaticWriter.INodeTypeSchemaWriter;

namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// Implements both writer interfaces on one object, and Programmatic returns this, so fluent
    /// calls and Type-based calls write into the same _schema.
    /// </summary>
    public class DriverSchemaWriter : IDriverSchemaWriter, IDriverSchemaProgrammaticWriter
    {
        /// <summary>
        /// The builder whose Build(this) fills the schema; its runtime type also decides whether
        /// Build runs the post-processing passes.
        /// </summary>
        private readonly IDriverSchemaBuilder _driverConfigurator;
        /// <summary>
        /// Receives most validation errors; a new ValidationReporter is used when the caller passes
        /// none. Warnings and the root-count check go to SupervisorLog instead.
        /// </summary>
        private readonly IValidationReporter _validationReporter;

        /// <summary>
        /// The single schema that every writer and every pass mutates; Build returns this same
        /// instance.
        /// </summary>
        private readonly DriverSchema _schema;

        /// <summary>
        /// driverInformation is dereferenced immediately for Id and Name, so it must not be null.
        /// </summary>
        public DriverSchemaWriter(IDriverSchemaBuilder driverConfigurator, IDriverInfo driverInformation, IValidationReporter validationReporter = null)
        {
            _driverConfigurator = driverConfigurator;
            _validationReporter = validationReporter ?? new ValidationReporter();
            _schema = new DriverSchema(driverInformation.Id, driverInformation.Name);
        }

        /// <summary>
        /// Looked up from SupervisorLog on every access rather than stored in a field.
        /// </summary>
        public ILogChannel Log => SupervisorLog.GetNamedChannel("DriverSchemaBuilder");

        /// <summary>
        /// The writer also receives the command and status link repositories, so links it declares
        /// for T land in this schema.
        /// </summary>
        public INodeTypeSchemaWriter<T> NodeType<T>()
        {
            var nodeTypeDec = _schema.NodeTypeRepository.GetOrDefault<T>();
            return new NodeTypeSchemaWriter<T>(nodeTypeDec, _schema.CommandLinkRepository, _schema.StatusLinkRepository);
        }

        /// <summary>
        /// autoRegisterProperties is passed straight to the command repository, which decides what
        /// it does with it.
        /// </summary>
        public ICommandSchemaWriter<T> Command<T>(bool autoRegisterProperties = true)
        {
            var commandDec = _schema.CommandRepository.GetOrDefault<T>(autoRegisterProperties);
            return new CommandSchemaWriter<T>(commandDec);
        }

        /// <summary>
        /// The selector gets the whole status repository rather than one decoration, because a bag
        /// of type T can hold several statuses.
        /// </summary>
        public IStatusBagSelector<T> Statuses<T>()
        {
            return new StatusBagSelector<T>(_schema.StatusRepository);
        }

        /// <summary>
        /// Keyed by the type's FullName, so Schedule&lt;X&gt;() and Schedule(typeof(X).FullName)
        /// reach the same schedule entry.
        /// </summary>
        public IScheduleSchemaWriter Schedule<TScheduleType>()
        {
            return Schedule(typeof(TScheduleType).FullName);
        }

        public IScheduleSchemaWriter Schedule(string name)
        {
            return new ScheduleSchemaWriter(_schema.ScheduleRepository.GetOrDefault(name));
        }

        /// <summary>
        /// The macro writer is handed this writer as well as the macro decoration, keyed by the
        /// macro's Type.
        /// </summary>
        public IMacroSchemaWriter Macro<TMacroType>() where TMacroType : Macro
        {
            return new MacroSchemaWriter(this, _schema.MacroRepository.GetOrDefault(typeof(TMacroType)));
        }

        /// <summary>
        /// Uses the base Macro type itself as the key.
        /// </summary>
        public IMacroSchemaWriter Macro()
        {
            return Macro<Macro>();
        }

        public IUserDataSelector<T> UserData<T>()
        {
            return new UserDataSelector<T>(_schema.UserDataFieldRepository);
        }

        /// <summary>
        /// Returns this instance, so both writer styles share one schema.
        /// </summary>
        public IDriverSchemaProgrammaticWriter Programmatic => this;

        public Solrovia.Unison.Common.Schema.ProgrammaticWriter.INodeTypeSchemaWriter NodeType(Type nodeType)
        {
            return new ProgrammaticNodeTypeSchemaWriter(_schema.NodeTypeRepository.GetOrDefault(nodeType));
        }

        public Solrovia.Unison.Common.Schema.ProgrammaticWriter.ICommandSchemaWriter Command(Type command, bool autoRegisterProperties = true)
        {
            var commandDec = _schema.CommandRepository.GetOrDefault(command, autoRegisterProperties);
            return new ProgrammaticCommandSchemaWriter(commandDec);
        }

        /// <summary>
        /// The status writer gets the repository too, in addition to the decoration for this
        /// property.
        /// </summary>
        public Solrovia.Unison.Common.Schema.ProgrammaticWriter.IStatusSchemaWriter Status(PropertyInfo status)
        {
            var statusDec = _schema.StatusRepository.GetOrDefault(status);
            return new ProgrammaticStatusSchemaWriter(statusDec, _schema.StatusRepository);
        }

        /// <summary>
        /// The method takes (node, command), but the repository takes (command, node); keep that
        /// order when changing either side.
        /// </summary>
        public Solrovia.Unison.Common.Schema.ProgrammaticWriter.ICommandLinkSchemaWriter NodeCommandLink(Type node, Type command)
        {
            var linkDec = _schema.CommandLinkRepository.GetOrDefault(command, node);
            return new ProgrammaticCommandLinkSchemaWriter(linkDec);
        }

        /// <summary>
        /// alarm is optional and is passed to the repository with the node and status.
        /// </summary>
        public Solrovia.Unison.Common.Schema.ProgrammaticWriter.IStatusLinkSchemaWriter NodeStatusLink(Type node, PropertyInfo status, GlobalAlarmType? alarm = null)
        {
            var linkDec = _schema.StatusLinkRepository.GetOrDefault(node, status, alarm);
            return new ProgrammaticStatusLinkSchemaWriter(linkDec);
        }

        /// <summary>
        /// Assembly.GetTypes throws ReflectionTypeLoadException when some types cannot be loaded,
        /// and that exception propagates from here.
        /// </summary>
        public void LoadFromAssembly(Assembly assembly)
        {
            var types = assembly.GetTypes();
            LoadFromTypes(types);
        }

        /// <summary>
        /// Null or empty input leaves the schema unchanged. Only subclasses of TypeDecoration or
        /// CommandLink are used; any generic type, open or closed, is skipped. Each remaining one
        /// is created through its parameterless constructor, and every other type is ignored.
        /// </summary>
        public void LoadFromTypes(Type[] types)
        {
            if (types == null || types.Length == 0) return;
            foreach (var type in types)
            {
                if (type.IsSubclassOf(typeof(TypeDecoration)))
                {
                    if (type.IsGenericType) continue;
                    var dec = (TypeDecoration) Activator.CreateInstance(type);
                    // The match is on the exact runtime type of Decoration. A NodeTypeDecoration
                    // goes to node types and a CommandDecoration goes to commands, while
                    // subclasses of either or any other decoration type are dropped without a
                    // message.
                    if (typeof(NodeTypeDecoration) == dec.Decoration.GetType()) _schema.NodeTypeRepository.Add(dec);
                    else if (typeof(CommandDecoration) == dec.Decoration.GetType()) _schema.CommandRepository.Add(dec);
                }
                else if (type.IsSubclassOf(typeof(CommandLink)))
                {
                    if (type.IsGenericType) continue;
                    // The CommandLink subclass instance is added as a link as-is; no node or
                    // command registration is checked here.
                    var link = (CommandLink) Activator.CreateInstance(type);
                    _schema.CommandLinkRepository.Add(link);
                }
            }
        }

        public DriverSchema Build(bool validate = false)
        {
            // The configurator registers everything first, so each pass below sees the driver's
            // own declarations.
            _driverConfigurator.Build(this);

            // Schemas built by a ReservedSchemaBuilder are returned unprocessed; other passes and
            // checks look up reserved statuses in ReservedDriver.DriverSchema.
            if (!(_driverConfigurator is ReservedSchemaBuilder))
            {
                ReplaceDefaults();
                BuildNodeRelationLinks();
                BuildStatusAliasLinks();
                LinkCoreDecorations();
                SyncMacroDecorations();
                BuildCustomCommands();
                // Validation is opt-in, and when any check fails it ends Build with
                // DriverConfigurationValidationException.
                if (validate) ValidateConfiguration();
            }

            return _schema;
        }

        /// <summary>
        /// Fills in defaults before any linking, so later passes and validation see the final names
        /// and icons.
        /// </summary>
        private void ReplaceDefaults()
        {
            foreach (var node in _schema.NodeTypeRepository.Decorations)
            {
                if (node.Decoration.IsDefaultName)
                {
                    ReplaceDefaultName(node.Decoration);
                }
                if (node.Decoration.IsDefaultIcon)
                {
                    ReplaceDefaultIcon(node.Decoration);
                }

                // A folder node type that still has the default property page URL gets an empty
                // URL instead.
                if (node.Decoration.IsFolder && node.Decoration.IsDefaultPPageUrl)
                    node.Decoration.PPageUrl = string.Empty;
            }

            // A status label without its own icon inherits the status's icon; labels that set an
            // icon keep it.
            foreach (var statusDeco in _schema.StatusRepository.Decorations)
            {
                var deco = statusDeco.Decoration;
                if (statusDeco.Decoration.Labels.Any())
                {
                    statusDeco.Decoration.Labels.Where(l=>l.Icon == null).ToList().ForEach(l =>
                    {
                        l.Icon = deco.Icon;
                    });
                }
            }
        }

        /// <summary>
        /// A default name is replaced only when the node type is the only one of its kind. For
        /// example, a single input type gets Resources.Input. With two input types, the input
        /// branch does nothing and the code falls through to the output check, then to the category
        /// check.
        /// </summary>
        private void ReplaceDefaultName(INodeTypeDecoration decoration)
        {
            if (decoration.IsInput)
            {
                var count = _schema.NodeTypeRepository.Decorations.Count(d => d.Decoration.IsInput);
                if (count == 1)
                {
                    decoration.Name = Resources.Input;
                    return;
                }
            }

            if (decoration.IsOutput)
            {
                var count = _schema.NodeTypeRepository.Decorations.Count(d => d.Decoration.IsOutput);
                if (count == 1)
                {
                    decoration.Name = Resources.Output;
                    return;
                }
            }

            // Only the Zone, CardReader and DoorEnvironment categories have a default name; other
            // categories keep the name they have.
            string name;
            switch (decoration.Category)
            {
                case NodeTypeCategory.Zone:
                    name = Resources.Area;
                    break;
                case NodeTypeCategory.CardReader:
                    name = Resources.CardReader;
                    break;
                case NodeTypeCategory.DoorEnvironment:
                    name = Resources.Door;
                    break;
                default:
                    return;
            }

            // Counts every node type in the category, including types that have explicit names.
            // For example, two Zone types, one of them named explicitly, keep the other one from
            // becoming Resources.Area.
            var category_count = _schema.NodeTypeRepository.Decorations.Count(d => d.Decoration.Category == decoration.Category);
            if (category_count == 1)
            {
                decoration.Name = name;
            }
        }

        /// <summary>
        /// Picks the icon by priority: folder, then input, then output, then category. Unlike
        /// names, no uniqueness is required, and categories outside the switch keep their current
        /// icon.
        /// </summary>
        private static void ReplaceDefaultIcon(INodeTypeDecoration decoration)
        {
            System.Drawing.Bitmap icon;
            if (decoration.IsFolder) icon = Resources.ImageFolder;
            else if (decoration.IsInput) icon = Resources.ImageInput;
            else if (decoration.IsOutput) icon = Resources.ImageOutput;
            else
            {
                switch (decoration.Category)
                {
                    case NodeTypeCategory.Zone:
                        icon = Resources.ImageArea;
                        break;
                    case NodeTypeCategory.CardReader:
                        icon = Resources.ImageReader;
                        break;
                    case NodeTypeCategory.DoorEnvironment:
                        icon = Resources.ImageDoor;
                        break;
                    default:
                        return;
                }
            }

            decoration.Icon = icon;
        }

        /// <summary>
        /// For each node-relation property, takes the serializer and deserializer from the property
        /// it refers to, so relation values are encoded the same way as the target's values.
        /// </summary>
        private void BuildNodeRelationLinks()
        {
            // Every property repository must be a NodeTypePropertyDecorationRepository; otherwise
            // Cast throws when ToList runs, outside the per-relation try.
            var relations = _schema.NodeTypeRepository.Decorations
                .SelectMany(d => d.PropertyRepositories())
                .Cast<NodeTypePropertyDecorationRepository>()
                .Where(r => r.IsNodeRelation).ToList();

            foreach (var relation in relations)
            {
                try
                {
                    // Uses the first node type, in repository order, whose type can be assigned to
                    // TargetType. The null-conditional yields null when none matches, and Property
                    // yields null when the name is absent.
                    var target = (NodeTypePropertyDecorationRepository)(object)_schema.NodeTypeRepository.Decorations
                        .FirstOrDefault(d => relation.NodeRelation.TargetType.IsAssignableFrom(d.DecoratedType))
                        ?.Property(relation.NodeRelation.TargetPropertyName);

                    if (target == null)
                    {
                        SupervisorLog.Error("Can not locate and associate Target Property <" + relation.NodeRelation.TargetType.Name + "." + relation.NodeRelation.TargetPropertyName + "> for Node Relation Property <" + relation.MainDecoration.Name + "> - Dropping association", "BuildNodeRelationLinks");
                        continue;
                    }

                    // Many-relationships copy the target's delegates unchanged and skip the
                    // nullable check below.
                    if (relation.NodeRelation.IsAManyRelationship)
                    {
                        relation.MainDecoration.Serialize = target.MainDecoration.Serialize;
                        relation.MainDecoration.Deserialize = target.MainDecoration.Deserialize;
                        continue;
                    }

                    // When IsNullableVariant holds between the two property types, the target's
                    // delegates are wrapped by the nullable serializer and deserializer wrappers
                    // before being assigned.
                    if (target.MainDecoration.Property.PropertyType.IsNullableVariant(relation.MainDecoration.Property.PropertyType))
                    {
                        relation.MainDecoration.Serialize = target.MainDecoration.Serialize.WrapWithNullableSerialiser();
                        relation.MainDecoration.Deserialize = target.MainDecoration.Deserialize.WraperWithNullableDeserializer();
                        continue;
                    }

                    relation.MainDecoration.Serialize = target.MainDecoration.Serialize;
                    relation.MainDecoration.Deserialize = target.MainDecoration.Deserialize;
                }
                catch (Exception e)
                {
                    // An exception from one relation is logged and leaves that relation's
                    // delegates untouched; the loop goes on with the next relation.
                    SupervisorLog.Error("Can not locate and associate Target Property <" + relation.NodeRelation.TargetType.Name + "." + relation.NodeRelation.TargetPropertyName + "> for Node Relation Property <" 
                                        + relation.MainDecoration.Name + "> - Dropping association", e, "BuildNodeRelationLinks");
                }
            }
        }

        /// <summary>
        /// Resolves aliases in two phases. First, an alias whose target is a real status, in this
        /// schema or else in the reserved driver schema, gets its TargetDecoration at once. Aliases
        /// that point at other aliases are collected and resolved through their chain afterwards.
        /// </summary>
        private void BuildStatusAliasLinks()
        {
            var unlinked = new List<PropertyDecoration<StatusAliasDecoration>>();
            foreach (var statusAlias in _schema.StatusRepository.AliasDecorations)
            {
                var targetStatus = _schema.StatusRepository.Decorations.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, statusAlias.Decoration.TargetProperty));
                if (targetStatus == null)
                {
                    targetStatus = ReservedDriver.DriverSchema.StatusRepository.Decorations.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, statusAlias.Decoration.TargetProperty));
                    if (targetStatus == null)
                    {
                        unlinked.Add(statusAlias);
                        continue;
                    }
                }
                statusAlias.Decoration.TargetDecoration = targetStatus.Decoration;
            }

            // Phase two: follow each remaining alias through other aliases until one with a known
            // TargetDecoration is reached.
            foreach (var myAlias in unlinked)
            {
                // An alias may already be resolved as an intermediate link of an earlier alias's
                // chain, because LocateIndirection caches results on the way.
                if (myAlias.Decoration.TargetDecoration != null) continue;

                // A fresh visited set is used for each starting alias, so loop detection is per
                // chain.
                var indirection = LocateIndirection(myAlias, myAlias, new HashSet<PropertyDecoration<StatusAliasDecoration>>());
                if (indirection == null)
                {
                    SupervisorLog.Error("Failed to locate base status for Alias <" + PropertyHelper.FullName(myAlias.PropertyInfo) + ">", "BuildStatusAliasLinks");
                    continue;
                }

                // Example: A targets alias B, and B targets status S. Phase one resolves B to S
                // and leaves A unlinked. LocateIndirection(A, A) finds B with a known target and
                // returns B, so A gets S's decoration here.
                myAlias.Decoration.TargetDecoration = indirection.Decoration.TargetDecoration;
            }
        }

        /// <summary>
        /// This follows the alias chain recursively. source is kept fixed, and every alias passed is
        /// kept in visited, so a chain that loops back to its start or to any alias on the way is
        /// reported as circular. Along the way, each intermediate alias gets the resolved
        /// TargetDecoration cached on it.
        /// </summary>
        private PropertyDecoration<StatusAliasDecoration> LocateIndirection(PropertyDecoration<StatusAliasDecoration> source, PropertyDecoration<StatusAliasDecoration> alias, HashSet<PropertyDecoration<StatusAliasDecoration>> visited)
        {
            // An alias is only unlinked when its target is not a status, so finding no alias for
            // the target here means it is defined nowhere.
            var targetAlias = _schema.StatusRepository.AliasDecorations.FirstOrDefault(i =>PropertyHelper.IsEquivalent(i.PropertyInfo, alias.Decoration.TargetProperty));
            if (targetAlias == null)
            {
                SupervisorLog.Error("Status Alias <" + PropertyHelper.FullName(alias.PropertyInfo) + "> has an undefined target <" + PropertyHelper.FullName(alias.Decoration.TargetProperty) + ">", "LocateIndirection");
                return null;
            }

            if (targetAlias == source || !visited.Add(targetAlias))
            {
                SupervisorLog.Error("Status Alias <" + PropertyHelper.FullName(source.PropertyInfo) + "> is circular", "LocateIndirection");
                return null;
            }

            // Stops at the first alias already resolved, either directly in phase one or by an
            // earlier chain.
            if (targetAlias.Decoration.TargetDecoration != null)
            {
                return targetAlias;
            }

            var indirected = LocateIndirection(source, targetAlias, visited);
            if (indirected == null) return null;
            // While the recursion unwinds, each alias on the chain gets the final decoration, so
            // later chains that pass through it stop early.
            targetAlias.Decoration.TargetDecoration = indirected.Decoration.TargetDecoration;
            return targetAlias;
        }

        /// <summary>
        /// Root links come before MapGlobalAlarms, so the InternalError and ComError links added
        /// for the root also receive their alarm types.
        /// </summary>
        private void LinkCoreDecorations()
        {
            LinkRootNodeElements();
            LinkStatusBlockingElements();
            LinkMaskElements();
            MapGlobalAlarms();
        }

        /// <summary>
        /// Adds the disarm, arm and alarm-management command links to node types that report
        /// statuses. It uses alias targets resolved by BuildStatusAliasLinks to tell whether any
        /// linked status is blockable by default.
        /// </summary>
        private void LinkMaskElements()
        {
            var disarmProperty = PropertyHelper.FindProperty<GlobalNodeStatuses>(p => p.Disarm);
            var disarmedByAreaProperty = PropertyHelper.FindProperty<GlobalNodeStatuses>(p => p.DisarmedByArea);

            foreach (var node in _schema.NodeTypeRepository.Decorations)
            {
                var nodeType = node.DecoratedType;
                // Node types with no status links get none of the links below.
                if (!_schema.StatusLinkRepository.Any(s => s.NodeType == nodeType)) continue;

                var requireDisarmStatus = false;
                // These three results are discarded; the calls are made for the repository's side,
                // so the Disarm status link and the DisarmCustom and ManageAlarms command links
                // are present for every status-reporting node type.
                _schema.StatusLinkRepository.GetOrDefault(nodeType, disarmProperty);
                _schema.CommandLinkRepository.GetOrDefault(typeof(DisarmCustom), nodeType);
                _schema.CommandLinkRepository.GetOrDefault(typeof(ManageAlarms), nodeType);

                // DisarmAll is shown when the Disarm status equals 2, and it makes the Arm link
                // required as well.
                if (node.Decoration.EnableDisarmAll)
                {
                    var link = _schema.CommandLinkRepository.GetOrDefault(typeof(DisarmAll), nodeType);
                    link.Event = disarmProperty;
                    link.Comparor = TermComparator.Equal;
                    link.ComparedValue = 2;
                    requireDisarmStatus = true;
                }

                // True when any status linked to this node type is blockable by default, either
                // directly or through an alias whose resolved target is.
                var ifDefaultKnown = _schema.StatusLinkRepository.Where(s => s.NodeType == nodeType)
                                         .Select((statusLink) => _schema.StatusRepository.Decorations.FirstOrDefault(d => d.PropertyInfo.IsEquivalent(statusLink.StatusPropertyInfo)))
                                         .Any((decoration) => decoration != null && decoration.Decoration.IsDefaultBlockable)
                                     ||
                                     _schema.StatusLinkRepository.Where(s => s.NodeType == nodeType)
                                         .Select((statusLink) => _schema.StatusRepository.AliasDecorations.FirstOrDefault(d => d.PropertyInfo.IsEquivalent(statusLink.StatusPropertyInfo)))
                                         .Any((decoration) => decoration != null && decoration.Decoration != null && decoration.Decoration.TargetDecoration != null && decoration.Decoration.TargetDecoration.IsDefaultBlockable);

                // DisarmDefault is shown when Disarm equals 1, and it also needs the
                // DisarmedByArea status linked to the node type.
                if (ifDefaultKnown)
                {
                    var link = _schema.CommandLinkRepository.GetOrDefault(typeof(DisarmDefault), nodeType);
                    link.Event = disarmProperty;
                    link.Comparor = TermComparator.Equal;
                    link.ComparedValue = 1;
                    _schema.StatusLinkRepository.GetOrDefault(nodeType, disarmedByAreaProperty);
                }

                // Arm is shown when Disarm equals 0. For example, a node type with EnableDisarmAll
                // false and no blockable status gets no DisarmAll, DisarmDefault or Arm link.
                if (ifDefaultKnown || requireDisarmStatus)
                {
                    var arm = _schema.CommandLinkRepository.GetOrDefault(typeof(Arm), nodeType);
                    arm.Event = disarmProperty;
                    arm.Comparor = TermComparator.Equal;
                    arm.ComparedValue = 0;
                }
            }
        }

        /// <summary>
        /// Does nothing without a root node type; with several roots, only the first found is used.
        /// The root always gets RestartDriver.
        /// </summary>
        private void LinkRootNodeElements()
        {
            var rootDecoration = _schema.NodeTypeRepository.Decorations.FirstOrDefault(d => d.Decoration.IsRoot);
            if (rootDecoration == null) return;

            var internalError = PropertyHelper.FindProperty<GlobalNodeStatuses>(p => p.InternalError);
            var comError = PropertyHelper.FindProperty<GlobalNodeStatuses>(p => p.ComError);
            var shouldAddInternalError = true;
            var shouldAddComError = true;

            // Only aliases are examined. For example, if the root links an alias whose target is
            // ComError, ComError itself is not linked and only InternalError is added.
            foreach (var link in _schema.StatusLinkRepository.Where(s => s.NodeType == rootDecoration.DecoratedType))
            {
                var tmpAlias = _schema.StatusRepository.AliasDecorations.FirstOrDefault(p => PropertyHelper.IsEquivalent(p.PropertyInfo, link.StatusPropertyInfo));
                if (tmpAlias == null) continue;
                if (shouldAddInternalError && PropertyHelper.IsEquivalent(tmpAlias.Decoration.TargetProperty, internalError))
                    shouldAddInternalError = false;

                if (shouldAddComError && PropertyHelper.IsEquivalent(tmpAlias.Decoration.TargetProperty, comError))
                    shouldAddComError = false;

                // Stops scanning once aliases for both errors have been found.
                if (!shouldAddComError && !shouldAddInternalError) break;
            }

            if (shouldAddInternalError) _schema.StatusLinkRepository.GetOrDefault(rootDecoration.DecoratedType, internalError);
            if (shouldAddComError) _schema.StatusLinkRepository.GetOrDefault(rootDecoration.DecoratedType, comError);

            _schema.CommandLinkRepository.GetOrDefault(typeof(RestartDriver), rootDecoration.DecoratedType);
        }

        private void LinkStatusBlockingElements()
        {
        }

        /// <summary>
        /// Sets alarm types on every status link to InternalError or ComError, on any node type. A
        /// link to an alias of these statuses has a different property and is not matched.
        /// </summary>
        private void MapGlobalAlarms()
        {
            var internalErrorProperty = PropertyHelper.FindProperty<GlobalNodeStatuses>(p => p.InternalError);
            var links = _schema.StatusLinkRepository.Where(l => l.StatusPropertyInfo == internalErrorProperty).ToList();
            links.ForEach(l =>
            {
                l.Alarm = GlobalAlarmType.SystemError;
            });

            // Com Error
            {
                var error = PropertyHelper.FindProperty<GlobalNodeStatuses>(p => p.ComError);
                var elements = _schema.StatusLinkRepository.Where(l => l.StatusPropertyInfo == error).ToList();
                elements.ForEach(l =>
                {
                    l.Alarm = GlobalAlarmType.ComError;
                });
            }
        }

        /// <summary>
        /// Runs after ReplaceDefaults, so the generated command names use final node type names.
        /// </summary>
        private void BuildCustomCommands()
        {
            // Create Bulk Updated Commands for all nodes that are Bulk Updatable
            foreach (var nodeType in _schema.NodeTypeRepository.Decorations.Where((a)=>a.Decoration.IsBulkUpdatable))
            {
                var nodeType2 = nodeType.DecoratedType;
                // Create Generic Type
                var t = typeof(BulkUpdateCommand<>);
                // Each bulk-updatable node type gets its own closed BulkUpdateCommand type, which
                // is linked to that node type.
                var makeme = t.MakeGenericType(nodeType2);
                _schema.CommandLinkRepository.Add(new CommandLink(makeme,nodeType.DecoratedType));

                // Instantiate a new type decoration
                var dec = (TypeDecoration)(Activator.CreateInstance(typeof(CommandDecoration<>).MakeGenericType(makeme), false));
                var cmdDec = (CommandDecoration)(dec.Decoration);
                // Generated commands are marked Internal.
                cmdDec.Flags = MethodFlags.Internal;

                // Assign name override
                cmdDec.Name = string.Format(Resources.BulkUpdateProperties, nodeType.Decoration.Name);

                // The generated command type is added to both repositories, so
                // CommandLinksAreValid finds it registered.
                _schema.CommandRepository.Add(dec);
            }
        }

        /// <summary>
        /// Gives macro conditions and actions that name a node type but have a blank Id the node
        /// type's numeric id. For example, NodeTypeId 12 becomes "12", in invariant culture. Ids
        /// set explicitly are kept, and an unregistered node type leaves the Id blank.
        /// </summary>
        private void SyncMacroDecorations()
        {
            foreach (var macroDecorations in _schema.MacroRepository.Decorations)
            {
                foreach (var condition in macroDecorations.Decoration.Conditions.ConditionDecs.Where(c => c.NodeType != null))
                {
                    var node = _schema.NodeTypeRepository.Decorations.FirstOrDefault(d => d.DecoratedType == condition.NodeType);
                    if (node != null && String.IsNullOrWhiteSpace(condition.Id))
                    {
                        condition.Id = node.Decoration.NodeTypeId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                foreach (var action in macroDecorations.Decoration.Actions.Where(c => c.NodeType != null))
                {
                    var node = _schema.NodeTypeRepository.Decorations.FirstOrDefault(d => d.DecoratedType == action.NodeType);
                    if (node != null && String.IsNullOrWhiteSpace(action.Id))
                    {
                        action.Id = node.Decoration.NodeTypeId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Every check is run and stored before the combined test, so all problems are reported
        /// before the single exception is thrown.
        /// </summary>
        private void ValidateConfiguration()
        {
            var invalidNodeTypes = NodeTypesAreValid();
            var invalidCommands = CommandsAreValid();
            var invalidStatuses = StatusesAreValid();
            var invalidCommandLinks = CommandLinksAreValid();
            var invalidStatusLinks = StatusLinksAreValid();

            if (invalidNodeTypes || invalidCommands || invalidStatuses || invalidCommandLinks || invalidStatusLinks)
                throw new DriverConfigurationValidationException("Invalid Configuration - Run with Debug Monitor to view problems");
        }

        /// <summary>
        /// Each node type is compared with all others, so a clash is reported once per member. For
        /// example, two types sharing Id 5 produce two errors. A root count other than exactly one
        /// is logged via SupervisorLog, not the reporter.
        /// </summary>
        private bool NodeTypesAreValid()
        {
            var result = false;
            var rootCount = 0;

            foreach (var node in _schema.NodeTypeRepository.Decorations.ToList())
            {
                var tmpNodeType = node;
                if (_schema.NodeTypeRepository.Decorations.Count(n => n.Decoration.NodeTypeId == tmpNodeType.Decoration.NodeTypeId) > 1)
                {
                    _validationReporter.ReportError("Invalid Node Id - Node Type <" + tmpNodeType.DecoratedType.Name + "> has a non-unique Id <" + tmpNodeType.Decoration.NodeTypeId + ">");
                    result = true;
                }

                if (_schema.NodeTypeRepository.Decorations.Count(n => n.Decoration.Name == tmpNodeType.Decoration.Name) > 1)
                {
                    _validationReporter.ReportError("Invalid Node Name - Node Type <" + tmpNodeType.DecoratedType.Name + "> has a non-unique name <" + tmpNodeType.Decoration.Name + ">");
                    result = true;
                }

                if (tmpNodeType.Decoration.IsRoot) rootCount++;

                // A node type that sets ManualCreateFrom must name a type registered in this
                // schema.
                if (tmpNodeType.Decoration.ManualCreateFrom != null)
                {
                    if (_schema.NodeTypeRepository.Decorations.All(n => n.DecoratedType != tmpNodeType.Decoration.ManualCreateFrom))
                    {
                        _validationReporter.ReportError("Invalid Parent Manual Type - Node Type <" + tmpNodeType.Decoration.Name + "> refers to non-registered type <" + tmpNodeType.Decoration.ManualCreateFrom.FullName + ">");
                        result = true;
                    }
                }
            }

            if (rootCount != 1)
            {
                SupervisorLog.Error("Invalid number of Root NodeTypes - a driver must have exactly 1 NodeType with a category of 'Root' <" + rootCount + "> were detected", "NodeTypesAreValid");
                result = true;
            }

            return result;
        }

        /// <summary>
        /// A reserved command registered by the driver is an error, and the id, name and link
        /// checks are skipped for it. A command with no link only produces a warning.
        /// </summary>
        private bool CommandsAreValid()
        {
            var result = false;

            foreach (var command in _schema.CommandRepository.Decorations)
            {
                var tmpCommand = command;
                if (IsReservedCommand(tmpCommand.DecoratedType))
                {
                    _validationReporter.ReportError("Invalid Command Registration - Can not register reserved command <" + tmpCommand.DecoratedType.Name + ">");
                    result = true;
                    continue;
                }

                // Uniqueness is checked across all registered commands, including the generated
                // bulk-update ones.
                if (_schema.CommandRepository.Decorations.Count(n => n.Decoration.CommandId == tmpCommand.Decoration.CommandId) > 1)
                {
                    _validationReporter.ReportError("Invalid Command Id - Command Type <" + tmpCommand.DecoratedType.Name + "> has a non-unique Id <" + tmpCommand.Decoration.CommandId + ">");
                    result = true;
                }

                if (_schema.CommandRepository.Decorations.Count(n => n.Decoration.Name == tmpCommand.Decoration.Name) > 1)
                {
                    _validationReporter.ReportError("Invalid Command Name - Command Type <" + tmpCommand.DecoratedType.Name + "> has a non-unique name <" + tmpCommand.Decoration.Name + ">");
                    result = true;
                }

                if (_schema.CommandLinkRepository.All(h => h.CommandType != tmpCommand.DecoratedType))
                {
                    SupervisorLog.Warning("Unused Command - Command <" + tmpCommand.DecoratedType.Name + "> is to be registered but no links exist", "CommandsAreValid");
                }
            }

            return result;
        }

        /// <summary>
        /// Every command link needs a registered command, or a reserved one, and a registered node
        /// type. A link whose visibility depends on a status (Event) needs that status to be
        /// defined here or in the reserved schema, and linked to the node type or a subtype.
        /// </summary>
        private bool CommandLinksAreValid()
        {
            var result = false;
            var dic = new Dictionary<Type, List<StatusDecoration>>();
            foreach (var cl in _schema.CommandLinkRepository)
            {
                var tmpCl = cl;
                if (_schema.CommandRepository.Decorations.All(c => c.DecoratedType != tmpCl.CommandType))
                {
                    if (!IsReservedCommand(tmpCl.CommandType))
                    {
                        _validationReporter.ReportError("Invalid Command Link - Node <" + tmpCl.NodeType.Name + "> is linked to unregistered command type <" + tmpCl.CommandType.FullName + ">");
                        result = true;
                    }
                }

                if (_schema.NodeTypeRepository.Decorations.All(n => n.DecoratedType != tmpCl.NodeType))
                {
                    _validationReporter.ReportError("Invalid Command Link - Command type <" + tmpCl.CommandType.FullName + "> is linked to an unregistered node type <" + tmpCl.NodeType.Name + ">");
                    result = true;
                }
                else if (tmpCl.Event != null)
                {
                    var ed = _schema.StatusRepository.GetStatusDecoration(tmpCl.Event) ?? ReservedDriver.DriverSchema.StatusRepository.GetStatusDecoration(tmpCl.Event);
                    if (ed == null)
                    {
                        _validationReporter.ReportError("Invalid Command Link - Command type <" + tmpCl.CommandType.FullName + "> on Node <" + tmpCl.NodeType.Name + "> has visibility settings relying on an undefined status <" + PropertyHelper.FullName(tmpCl.Event) + ">");
                        result = true;
                    }
                    else
                    {
                        if (!dic.ContainsKey(tmpCl.NodeType))
                        {
                            // Built once per node type and cached in dic. IsAssignableFrom also
                            // includes status links declared on derived node types.
                            var statuses = _schema.StatusLinkRepository.Where(l => tmpCl.NodeType.IsAssignableFrom(l.NodeType))
                                .Select(l => _schema.StatusRepository.GetStatusDecoration(l.StatusPropertyInfo) ?? ReservedDriver.DriverSchema.StatusRepository.GetStatusDecoration(l.StatusPropertyInfo))
                                .Where(d => d != null).ToList();
                            dic.Add(tmpCl.NodeType, statuses);
                        }

                        // For example, the Arm link uses the Disarm status as its Event;
                        // LinkMaskElements links Disarm to the same node type, so this check finds
                        // it.
                        if (!dic[tmpCl.NodeType].Contains(ed))
                        {
                            _validationReporter.ReportError("Invalid Command Link - Command type <" + tmpCl.CommandType.FullName + "> on Node <" + tmpCl.NodeType.Name + "> has visibility settings relying on an unmapped status <" + PropertyHelper.FullName(tmpCl.Event) + ">");
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Commands that drivers may link to without registering, but may not register themselves;
        /// both CommandsAreValid and CommandLinksAreValid consult this list.
        /// </summary>
        private static readonly List<Type> reservedCommandList = new List<Type>
        {
            typeof (ActivateExpression),
            typeof (ArmArea),
            typeof (DisarmDefault),
            typeof (CardWizard),
            typeof (DisarmCustom),
            typeof (DeactivateExpression),
            typeof (Arm),
            typeof (DisarmAll),
            typeof (DisarmArea),
            typeof (EncodeCard),
            typeof (GetBlockStatus),
            typeof (GetEventStatus),
            typeof (GetNodeInfoText),
            typeof (NodeCreateRequest),
            typeof (NotifyAlarmReset),
            typeof (RestartDriver),
            typeof (SystemDisarm),
            typeof(SystemArm),
            typeof (ManageAlarms)
        };

        /// <summary>
        /// Linear search over the reserved list, comparing Type instances.
        /// </summary>
        private bool IsReservedCommand(Type command)
        {
            return reservedCommandList.Contains(command);
        }

        /// <summary>
        /// Event ids and names must be unique among the driver's statuses. A status with no link
        /// only warns. Statuses declared on GlobalNodeStatuses are reserved and may not be
        /// registered by a driver.
        /// </summary>
        private bool StatusesAreValid()
        {
            var result = false;
            var decs = _schema.StatusRepository.Decorations.ToList();
            foreach (var status in decs)
            {
                var statusProperty = status.PropertyInfo;
                var statusDeco = status.Decoration;

                if (decs.Count(s => s.Decoration.EventId == statusDeco.EventId) > 1)
                {
                    _validationReporter.ReportError("Invalid Status Id - Status <" + PropertyHelper.FullName(statusProperty)  + "> has a non-unique Id <" + statusDeco.EventId + ">");
                    result = true;
                }

                if (decs.Count(s => s.Decoration.Name == statusDeco.Name) > 1)
                {
                    _validationReporter.ReportError("Invalid Status Name - Status <" + PropertyHelper.FullName(statusProperty) + "> has a non-unique Name <" + statusDeco.Name + ">");
                    result = true;
                }

                if (_schema.StatusLinkRepository.All(s => !PropertyHelper.IsEquivalent(s.StatusPropertyInfo, statusProperty)))
                {
                    SupervisorLog.Warning("Unused Status - Status <" + PropertyHelper.FullName(statusProperty) + "> is to be registered but no links exist", "StatusesAreValid");
                }

                if (statusProperty.DeclaringType == typeof (GlobalNodeStatuses))
                {
                    _validationReporter.ReportError("Invalid Status Registration - Can not register reserved status <" + PropertyHelper.FullName(statusProperty) + ">");
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Collects, per node type, one (id, status name) pair per status link, then reports any id
        /// that is used more than once. The id is the EventId, with "G" appended for global
        /// statuses, so global and driver statuses sharing a number do not clash. For example,
        /// global 7 gives "7G" and driver 7 gives "7".
        /// </summary>
        private bool StatusLinksAreValid()
        {
            var result = false;
            var dic = new Dictionary<Type, List<Tuple<string, string>>>();
            foreach (var l in _schema.StatusLinkRepository)
            {
                var sl = l;
                var statusDecoration = _schema.StatusRepository.GetStatusDecoration(sl.StatusPropertyInfo);
                if (statusDecoration == null)
                {
                    // A status not registered by the driver may still be a reserved status, so the
                    // reserved schema is searched before reporting.
                    statusDecoration = ReservedDriver.DriverSchema.StatusRepository.GetStatusDecoration(sl.StatusPropertyInfo);
                    if (statusDecoration == null)
                    {
                        _validationReporter.ReportError("Invalid Status Link - Node <" + sl.NodeType.Name + "> is linked to unregistered Status <" + PropertyHelper.FullName(sl.StatusPropertyInfo) + ">");
                        result = true;
                    }
                }

                var nodeDecoration = _schema.NodeTypeRepository.Decorations.FirstOrDefault(n => n.DecoratedType == sl.NodeType);
                if (nodeDecoration == null)
                {
                    _validationReporter.ReportError("Invalid Status Link - Status <" + PropertyHelper.FullName(sl.StatusPropertyInfo) + "> is linked to an unregistered node type <" + sl.NodeType.Name + ">");
                    result = true;
                }

                if (result) continue;

                var id = statusDecoration.EventId.ToString();
                if (statusDecoration.IsGlobal)
                {
                    id += "G";
                }
                if (!dic.ContainsKey(nodeDecoration.DecoratedType))
                {
                    dic.Add(nodeDecoration.DecoratedType, new List<Tuple<string, string>>());
                }
                dic[nodeDecoration.DecoratedType].Add(new Tuple<string, string>(id, PropertyHelper.FullName(sl.StatusPropertyInfo)));
            }

            foreach (var item in dic)
            {
                // Each group is the set of status names sharing one id on this node type; only
                // groups with more than one member are reported.
                foreach (var group in item.Value.GroupBy(e => e.Item1, e => e.Item2).Where(g => g.Count() > 1))
                {
                    string ec;
                    // Strips the "G" marker back off so the message shows the plain EventId and
                    // says whether it is global.
                    if (group.Key.EndsWith("G"))
                    {
                        ec = "Global Status Id <" + group.Key.TrimEnd(new char[] { 'G' }) + ">";
                    }
                    else ec = "Status Id <" + group.Key + ">";

                    _validationReporter.ReportError("Multiple Status Links - Multiple references to " + ec + " against NodeType <" + item.Key.FullName + ">");

                    // Lists each conflicting status property so every duplicate can be traced.
                    foreach (var id in group)
                    {
                        _validationReporter.ReportError("Multiple Status Links - Problem Status: " + id);
                    }

                    result = true;
                }
            }
            return result;
        }
    }
}
