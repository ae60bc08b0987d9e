/*
 * Publishes a driver schema to the registration service: icons, node types with their parameters,
 * schedules, statuses, commands and custom user data fields, followed by the links between them.
 * Process first passes each icon used by node types, commands, schedules, statuses and status
 * labels through a shared IconRegistry and registers those icons. Only then does it register the
 * definitions, which look up their icon ids in the same registry. The mapping steps run last and
 * pass node type, event and command ids taken from the decorations. Global commands always come
 * from the reserved driver schema, and statuses missing from this schema fall back to it.
 */
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;
using System.Linq;

namespace Solrovia.Unison.Driver.Core.Installation
{
    internal class DriverRegistrationProcessor
    {
        /// <summary>
        /// Shared by icon capture, icon registration and every later definition call that needs an
        /// icon id.
        /// </summary>
        private readonly IconRegistry _icons = new();
        private readonly DriverSchema _schema;
        private readonly IDriverRegistrationService _registrationService;

        public DriverRegistrationProcessor(IDriverRegistrationService register, DriverSchema driverSchema)
        {
            _registrationService = register;
            _schema = driverSchema;
        }

        public void Process()
        {
            // Status icons are captured twice: first each status's own icon, then the icons of all
            // its labels, flattened with SelectMany.
            CaptureIcons(_schema.NodeTypeRepository.Decorations.Select((d) => d.Decoration.Icon).ToList());
            CaptureIcons(_schema.CommandRepository.Decorations.Select((d) => d.Decoration.Icon).ToList());
            CaptureIcons(_schema.ScheduleRepository.GetSchedules().Select((d) => d.Icon).ToList());
            CaptureIcons(_schema.StatusRepository.Decorations.Select((d) => d.Decoration.Icon).ToList());
            CaptureIcons(_schema.StatusRepository.Decorations.SelectMany((d) => d.Decoration.Labels.Select((l) => l.Icon)).ToList());

            // Icons are registered before the node types, statuses and commands that refer to
            // their ids.
            RegisterIcons();
            RegisterNodes();
            RegisterStatuses();
            RegisterCommands();
            RegisterCustomUserDataFields();

            MapNodeParentRelations();
            MapStatuses();
            MapCommands();
        }

        private void CaptureIcons(System.Collections.Generic.IEnumerable<System.Drawing.Bitmap> icons)
        {
            foreach (var icon in icons)
            {
                // The returned id is discarded here. The call only records the icon so that
                // RegisterIcons can enumerate it later.
                _icons.GetIconId(icon);
            }
        }

        private void RegisterIcons()
        {
            foreach (var icon in _icons.GetRegisteredIcons())
            {
                _registrationService.RegisterIcon(icon.IconId, icon.Icon);
            }
        }

        /// <summary>
        /// Registers the decorated node types and their properties, then one node type per
        /// schedule.
        /// </summary>
        private void RegisterNodes()
        {
            foreach (var typeDecoration in _schema.NodeTypeRepository.Decorations.ToList())
            {
                var decoration = typeDecoration.Decoration;
                // register node type and properties
                _registrationService.RegisterNodeType(decoration.NodeTypeId, decoration.Name, decoration.Flags.ToNodeTypeFlags(decoration.IsRoot, decoration.IsFolder), decoration.PPageUrl, _icons.GetIconId(decoration.Icon), decoration.Category.ToNodeTypeCategory(decoration.IsInput || decoration.IsOutput), decoration.DesignerGroup);

                // register parameters
                foreach (var property in typeDecoration.PropertyNames())
                {
                    // The cast throws for a property decoration that isn't a
                    // NodeTypePropertyDecorationRepository.
                    var paramDecoration = (NodeTypePropertyDecorationRepository)typeDecoration.Property(property);

                    var propertyId = paramDecoration.MainDecoration.PropertyId;
                    var name = paramDecoration.MainDecoration.Name;

                    // A plain property passes its default value and data type, with the relation
                    // flag false. Node, schedule and card profile relations pass an empty default
                    // and true instead, and no data type.
                    if (!paramDecoration.IsNodeRelation && !paramDecoration.IsScheduleRelation && !paramDecoration.IsCardProfileRelation)
                    {
                        // A string default is used as is. Any other value, including null, goes
                        // through the decoration's Serialize. For example, "On" stays "On", while
                        // an int default is serialized.
                        var defaultValue = paramDecoration.MainDecoration.DefaultValue as string ?? paramDecoration.MainDecoration.Serialize(paramDecoration.MainDecoration.DefaultValue);
                        _registrationService.RegisterNodeParam(decoration.NodeTypeId, propertyId, name, defaultValue, false, paramDecoration.MainDecoration.DataType);
                    }
                    else
                    {
                        _registrationService.RegisterNodeParam(decoration.NodeTypeId, propertyId, name, string.Empty, true);
                    }
                }
            }

            var schedules = _schema.ScheduleRepository.GetSchedules();

            foreach (var schedule in schedules)
            {
                // Each schedule is registered as an editable schedule node type in the
                // ProgramTimeTable category, with the fixed page value "ppage" and no designer
                // group.
                _registrationService.RegisterNodeType(schedule.ScheduleTypeId, schedule.Name, NodeTypeFlags.Editable | NodeTypeFlags.Schedule, "ppage", _icons.GetIconId(schedule.Icon), NodeTypeCategory.ProgramTimeTable, null);

                // The cast to int? makes an empty sequence yield null rather than 0, so a real
                // level with value 0 stays distinguishable. The first level flagged IsDefault
                // wins, otherwise the first level is used. For example, values 2 and 5 with 5
                // flagged give "5"; with none flagged they give "2".
                int? defaultLevel = schedule.Levels.Where((l) => l.IsDefault).Select((l) => (int?)l.Value).FirstOrDefault();

                if (!defaultLevel.HasValue)
                {
                    defaultLevel = schedule.Levels.Select((l) => (int?)l.Value).FirstOrDefault();

                    if (!defaultLevel.HasValue)
                    {
                        // A schedule with no levels gets no DefaultLevel parameter, but its node
                        // type is already registered above.
                        continue;
                    }
                }

                // The parameter always uses property id 1. Invariant culture keeps the number's
                // text the same whatever the machine culture.
                _registrationService.RegisterNodeParam(schedule.ScheduleTypeId, 1, "DefaultLevel", defaultLevel.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        private void RegisterStatuses()
        {
            foreach (var typeDecoration in _schema.StatusRepository.Decorations)
            {
                var decoration = typeDecoration.Decoration;
                // The blockable and visibility flags are OR'ed into one event flag value.
                var eventFlags = decoration.IsDefaultBlockable.ToBlockableEventFlags() | decoration.Visibility.ToVisibilityEventFlags();

                _registrationService.RegisterEvent(decoration.EventId, decoration.Name, eventFlags, decoration.DesignGroup, decoration.GetDefaultValue(), _icons.GetIconId(decoration.Icon), decoration.VisibilityPriority, decoration.EventGlobalType);

                // Each label registers one value of the event, with its own text and icon id.
                foreach (var label in typeDecoration.Decoration.Labels)
                {
                    _registrationService.RegisterEventValue(decoration.EventId, label.Value, label.Label, _icons.GetIconId(label.Icon));
                }
            }
        }

        private void RegisterCommands()
        {
            // Unlike node properties, every command parameter is treated as plain and gets a
            // default value, serialized the same way as node defaults.
            foreach (var typeDecoration in _schema.CommandRepository.Decorations.ToList())
            {
                var decoration = typeDecoration.Decoration;

                _registrationService.RegisterCommand(decoration.CommandId, decoration.Name, decoration.Flags.ToMethodFlags(decoration.PPageResultUrl), decoration.DesignerGroup, decoration.PPageUrl, _icons.GetIconId(decoration.Icon), decoration.ExclusiveGroupId);

                foreach (var property in typeDecoration.PropertyNames())
                {
                    var paramDecoration = (CommandPropertyDecorationRepository)typeDecoration.Property(property);

                    var propertyId = paramDecoration.MainDecoration.PropertyId;
                    var name = paramDecoration.MainDecoration.Name;

                    var defaultValue = paramDecoration.MainDecoration.DefaultValue as string ?? paramDecoration.MainDecoration.Serialize(paramDecoration.MainDecoration.DefaultValue);
                    _registrationService.RegisterCommandParam(decoration.CommandId, propertyId, name, defaultValue);
                }
            }
        }

        private void RegisterCustomUserDataFields()
        {
            // The string is passed by ref to every call, so each call receives whatever the
            // previous ones left in it.
            var postInstallSql = string.Empty;

            foreach (var typeDecoration in _schema.UserDataFieldRepository.Decorations)
            {
                _registrationService.RegisterCustomerUserDataField(typeDecoration.Decoration.UserDataFieldID,
                    typeDecoration.Decoration.Name,
                    typeDecoration.Decoration.FieldType,
                    typeDecoration.Decoration.IsUnique,
                    typeDecoration.Decoration.IsRequired,
                    typeDecoration.Decoration.IsHidden,
                    typeDecoration.Decoration.Mask,
                    typeDecoration.Decoration.PossibleValues,
                    typeDecoration.Decoration.DefaultValue,
                    typeDecoration.Decoration.MinValue,
                    typeDecoration.Decoration.MaxValue,
                    ref postInstallSql,
                    typeDecoration.Decoration.Description,
                    typeDecoration.Decoration.ForceUpdateSettings);
            }
        }

        private void MapNodeParentRelations()
        {
            foreach (var typeDecoration in _schema.NodeTypeRepository.Decorations.ToList())
            {
                // Only node types with ManualCreateFrom set get parent mappings. For each type in
                // ManualCreateFromTypes, the first decoration of that type supplies the parent
                // node type id, and the current node type is mapped as its child. First throws if
                // that type has no decoration.
                if (typeDecoration.Decoration.ManualCreateFrom is not null)
                {
                    var nodeTypeId = typeDecoration.Decoration.NodeTypeId;
                    foreach (var manualCreateType in typeDecoration.Decoration.ManualCreateFromTypes)
                    {
                        var parentDecoration = _schema.NodeTypeRepository.GetDecorationsForType(manualCreateType).First();
                        _registrationService.MapNodeTypeToParent(((TypeDecoration<NodeTypeDecoration>)parentDecoration).Decoration.NodeTypeId, nodeTypeId);
                    }

                }
            }
        }

        private void MapStatuses()
        {
            foreach (var link in _schema.StatusLinkRepository)
            {
                var tempLink = link;
                // A link whose node type has no decoration in this schema is skipped.
                var nodeDecoration = _schema.NodeTypeRepository.Decorations.FirstOrDefault((d) => d.DecoratedType == tempLink.NodeType);

                if (nodeDecoration is null)
                {
                    continue;
                }

                // The lookup tries this driver's status repository first and falls back to the
                // reserved driver's. A link found in neither is skipped.
                var statusDecoration = _schema.StatusRepository.GetStatusDecoration(link.StatusPropertyInfo) ?? ReservedDriver.DriverSchema.StatusRepository.GetStatusDecoration(link.StatusPropertyInfo);

                if (statusDecoration is null)
                {
                    continue;
                }

                // Global statuses go through MapGlobalEventToNodeType and others through
                // MapEventToNodeType, both with the link's alarm and log settings.
                if (!statusDecoration.IsGlobal)
                {
                    _registrationService.MapEventToNodeType(nodeDecoration.Decoration.NodeTypeId, statusDecoration.EventId, link.Alarm, link.Log);
                }
                else
                {
                    _registrationService.MapGlobalEventToNodeType(nodeDecoration.Decoration.NodeTypeId, statusDecoration.EventId, link.Alarm, link.Log);
                }
            }
        }

        private void MapCommands()
        {
            // Each link's node type must be decorated in this schema, since First throws
            // otherwise.
            foreach (var link in _schema.CommandLinkRepository)
            {
                // command link
                var nodeDecoration = (TypeDecoration<NodeTypeDecoration>)_schema.NodeTypeRepository.GetDecorationsForType(link.NodeType).First();

                TypeDecoration<CommandDecoration> commandDecoration;
                // A command is global when its type implements IGlobalCommand. Its decoration is
                // then read from the reserved driver schema instead of this one.
                bool isGlobal = link.CommandType.GetInterfaces().Contains(typeof(Solrovia.Unison.Common.Reserved.Command.IGlobalCommand));

                if (isGlobal)
                {
                    commandDecoration = (TypeDecoration<CommandDecoration>)ReservedDriver.DriverSchema.CommandRepository.GetDecorationsForType(link.CommandType).First();
                }
                else
                {
                    commandDecoration = (TypeDecoration<CommandDecoration>)_schema.CommandRepository.GetDecorationsForType(link.CommandType).First();
                }

                // Without visibility conditions, only the node type and command ids are mapped.
                // With them, the status named by link.Event is looked up here, falling back to the
                // reserved schema. Its event id and global flag are then passed along with the
                // link's comparator and compared value.
                if (!link.HasVisibilityConditions)
                {
                    if (isGlobal)
                    {
                        _registrationService.MapGlobalCommandToNodeType(nodeDecoration.Decoration.NodeTypeId, commandDecoration.Decoration.CommandId);
                    }
                    else
                    {
                        _registrationService.MapCommandToNodeType(nodeDecoration.Decoration.NodeTypeId, commandDecoration.Decoration.CommandId);
                    }

                }
                else
                {
                    // status link
                    var statusDecoration = _schema.StatusRepository.GetStatusDecoration(link.Event) ?? ReservedDriver.DriverSchema.StatusRepository.GetStatusDecoration(link.Event);

                    if (isGlobal)
                    {
                        _registrationService.MapGlobalCommandToNodeType(nodeDecoration.Decoration.NodeTypeId, commandDecoration.Decoration.CommandId, statusDecoration.EventId, statusDecoration.IsGlobal, link.Comparor, link.ComparedValue);
                    }
                    else
                    {
                        _registrationService.MapCommandToNodeType(nodeDecoration.Decoration.NodeTypeId, commandDecoration.Decoration.CommandId, statusDecoration.EventId, statusDecoration.IsGlobal, link.Comparor, link.ComparedValue);
                    }
                }
            }
        }

    }
}
