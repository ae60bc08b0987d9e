/*
 * Models the decoration of macros. A MacroDecoration holds manual types, a ConditionsDecoration of
 * condition decorations and a list of action decorations; each is looked up by node type or string
 * id and created and stored on first request. Condition decorations collect status details keyed
 * by the base form of a property, and action decorations collect command details keyed by command
 * id. For these keys the first registration wins: lookups return the stored object, and
 * AddComposition, AddCommand and the status Add methods leave an existing entry untouched. Lists
 * keep insertion order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    /// <summary>
    /// Holds the commands offered as macro actions for one node type or one manual type id; the
    /// MacroDecoration lookups set only one of NodeType and Id.
    /// </summary>
    internal class MacroActionDecoration : IMacroActionDecoration
    {
        private readonly List<MacroActionCommandDetail> _commands = new List<MacroActionCommandDetail>();

        public string Id { get; set; }

        public Type NodeType { get; set; }

        public IEnumerable<MacroActionCommandDetail> Commands { get { return _commands; } }

        /// <summary>
        /// Returns the stored detail when commandId is already present and ignores the new name and
        /// icon; otherwise it creates, stores and returns a new one. Ids are compared with ordinal
        /// string equality.
        /// </summary>
        public MacroActionCommandDetail AddCommand(string commandId, string name, Bitmap icon)
        {
            var commandDetail = _commands.FirstOrDefault(c => c.Id == commandId);

            if (commandDetail == null)
            {
                commandDetail = new MacroActionCommandDetail
                {
                    Id = commandId,
                    Name = name,
                    Icon = icon
                };

                _commands.Add(commandDetail);
            }

            return commandDetail;
        }
    }

    /// <summary>
    /// Holds the statuses a macro condition can test for one node type, or for a schedule or manual
    /// id when Id is set; ConditionsDecoration tells the last two apart by UseAsSchedule.
    /// </summary>
    internal class MacroConditionDecoration : IMacroConditionDecoration
    {
        private readonly List<MacroConditionStatusDetail> _statuses = new List<MacroConditionStatusDetail>();

        public string Id { get; set; }

        public Type NodeType { get; set; }

        public bool UseAsSchedule { get; set; }

        public IEnumerable<MacroConditionStatusDetail> Statuses { get { return _statuses; } }


        /// <summary>
        /// Each status Add method first maps the property to its base form via PropertyHelper and
        /// returns without change when an equivalent property is already registered. So the first
        /// call per property decides IsManual, name, icon and comparison. This overload records an
        /// automatic status compared with ComparisonType.All.
        /// </summary>
        public void AddStatus(PropertyInfo status)
        {
            var baseProperty = PropertyHelper.ToBasePropertyInfo(status);
            var statusDetail = _statuses.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, baseProperty));

            if (statusDetail != null)
                return;

            statusDetail = new MacroConditionStatusDetail
            {
                IsManual = false,
                PropertyInfo = baseProperty,
                Name = string.Empty,
                Icon = null,
                EnumValues = string.Empty,
                Comparison = ComparisonType.All
            };

            _statuses.Add(statusDetail);
        }

        /// <summary>
        /// Same as the overload above, but with the caller's comparison type.
        /// </summary>
        public void AddStatus(PropertyInfo status, ComparisonType comparison)
        {
            var baseProperty = PropertyHelper.ToBasePropertyInfo(status);
            var statusDetail = _statuses.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, baseProperty));

            if (statusDetail != null)
                return;

            statusDetail = new MacroConditionStatusDetail
            {
                IsManual = false,
                PropertyInfo = baseProperty,
                Name = string.Empty,
                Icon = null,
                EnumValues = string.Empty,
                Comparison = comparison
            };

            _statuses.Add(statusDetail);
        }

        /// <summary>
        /// Manual statuses carry a display name and icon and set IsManual. A later call for the
        /// same property is ignored, even if the earlier one was automatic.
        /// </summary>
        public void AddManualStatus(PropertyInfo status, string name, ComparisonType comparison, Bitmap icon)
        {
            var baseProperty = PropertyHelper.ToBasePropertyInfo(status);
            var statusDetail = _statuses.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, baseProperty));

            if (statusDetail != null)
                return;

            statusDetail = new MacroConditionStatusDetail
            {
                IsManual = true,
                PropertyInfo = baseProperty,
                Name = name,
                Icon = icon,
                EnumValues = string.Empty,
                Comparison = comparison
            };

            _statuses.Add(statusDetail);
        }

        /// <summary>
        /// Manual status with the default comparison ComparisonType.All.
        /// </summary>
        public void AddManualStatus(PropertyInfo status, string name, Bitmap icon)
        {
            var baseProperty = PropertyHelper.ToBasePropertyInfo(status);
            var statusDetail = _statuses.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, baseProperty));

            if (statusDetail != null)
                return;

            statusDetail = new MacroConditionStatusDetail
                               {
                                   IsManual = true,
                                   PropertyInfo = baseProperty,
                                   Name = name,
                                   Icon = icon,
                                   EnumValues = string.Empty,
                                   Comparison = ComparisonType.All
                               };

            _statuses.Add(statusDetail);
        }

        /// <summary>
        /// Defaults the comparison to EqualTo, unlike AddManualStatus, which defaults to All.
        /// </summary>
        public void AddManualStringStatus(PropertyInfo status, string name, string mask, Bitmap icon)
        {
            AddManualStringStatus(status, name, mask, ComparisonType.EqualTo, icon);
        }

        /// <summary>
        /// Like AddManualStatus, but also stores the mask string on the detail.
        /// </summary>
        public void AddManualStringStatus(PropertyInfo status, string name, string mask, ComparisonType comparison, Bitmap icon)
        {
            var baseProperty = PropertyHelper.ToBasePropertyInfo(status);
            var statusDetail = _statuses.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, baseProperty));

            if (statusDetail != null)
            {
                return;
            }

            statusDetail = new MacroConditionStatusDetail
            {
                IsManual = true,
                PropertyInfo = baseProperty,
                Name = name,
                Icon = icon,
                EnumValues = string.Empty,
                Comparison = comparison,
                Mask = mask
            };

            _statuses.Add(statusDetail);
        }

        /// <summary>
        /// Registers an automatic status compared with EqualTo and returns it so the caller can
        /// keep configuring it. When the property is already registered it returns null, not the
        /// stored detail.
        /// </summary>
        public MacroConditionStatusDetail AddEnumStatus<TEnum>(PropertyInfo status)
        {
            var baseProperty = PropertyHelper.ToBasePropertyInfo(status);
            var statusDetail = _statuses.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, baseProperty));

            if (statusDetail != null)
                return null;

            statusDetail = new MacroConditionStatusDetail
                               {
                                   IsManual = false,
                                   PropertyInfo = baseProperty,
                                   Name = string.Empty,
                                   Icon = null,
                                   EnumValues = string.Empty,
                                   Comparison = ComparisonType.EqualTo
                               };

            statusDetail.Add<TEnum>();
            _statuses.Add(statusDetail);

            return statusDetail;
        }

        /// <summary>
        /// Manual form of AddEnumStatus with a name and icon; the same null return for a repeated
        /// property applies.
        /// </summary>
        public MacroConditionStatusDetail AddEnumStatus<TEnum>(PropertyInfo status, string name, Bitmap icon)
        {
            var baseProperty = PropertyHelper.ToBasePropertyInfo(status);
            var statusDetail = _statuses.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, baseProperty));

            if (statusDetail != null)
                return null;

            statusDetail = new MacroConditionStatusDetail
                               {
                                   IsManual = true,
                                   PropertyInfo = baseProperty,
                                   Name = name,
                                   Icon = icon,
                                   EnumValues = string.Empty,
                                   Comparison = ComparisonType.EqualTo
                               };

            statusDetail.Add<TEnum>();
            _statuses.Add(statusDetail);

            return statusDetail;
        }
    }

    /// <summary>
    /// Root of a macro's decoration. Each Get method here creates and stores a decoration on first
    /// use, so callers can configure by repeated lookup without checking for null.
    /// </summary>
    public class MacroDecoration : IMacroDecoration
    {
        public MacroDecoration()
        {
            // NodeCommonParentDepth defaults to 2; ConditionsCount and ActionsCount stay null
            // until set.
            NodeCommonParentDepth = 2;
        }

        private readonly List<MacroManualType> _manualTypes = new List<MacroManualType>();

        /// <summary>
        /// Conditions live in a ConditionsDecoration exposed only as IConditions; the three
        /// condition lookups below delegate to it.
        /// </summary>
        private ConditionsDecoration _conditionsDecoration = new ConditionsDecoration();

        private readonly List<IMacroActionDecoration> _actions = new List<IMacroActionDecoration>();

        public int NodeCommonParentDepth { get; set; }

        public int? ConditionsCount { get; set; }

        public int? ActionsCount { get; set; }

        public bool ShowProperties { get; set; }

        public IEnumerable<IMacroManualTypeDecoration> ManualTypes { get { return _manualTypes; } }

        public IConditions Conditions { get { return _conditionsDecoration; } }

        public IEnumerable<IMacroActionDecoration> Actions { get { return _actions; } }

        /// <summary>
        /// Matches manual types by id with ordinal string equality. An unknown id yields a new type
        /// with only its id set, which then appears in ManualTypes.
        /// </summary>
        public IMacroManualTypeDecoration GetManualType(string manualTypeId)
        {
            var manualType = _manualTypes.FirstOrDefault(d => d.Id == manualTypeId);

            if (manualType == null)
            {
                manualType = new MacroManualType { Id = manualTypeId };
                _manualTypes.Add(manualType);
            }

            return manualType;
        }

        public IMacroConditionDecoration GetConditionDecoForNodeType<TNodeType>()
        {
            return _conditionsDecoration.GetConditionDecoForNodeType<TNodeType>();
        }

        public IMacroConditionDecoration GetConditionDecoForSchedule(string scheduleId)
        {
            return _conditionsDecoration.GetConditionDecoForSchedule(scheduleId);
        }

        public IMacroConditionDecoration GetConditionDecoForManual(string manualTypeId)
        {
            return _conditionsDecoration.GetConditionDecoForManual(manualTypeId);
        }

        /// <summary>
        /// Node-type and manual action decorations share one list; this lookup matches on NodeType
        /// and the manual one below matches on Id.
        /// </summary>
        public IMacroActionDecoration GetActionDecoForNodeType<TNodeType>()
        {
            var decoration = _actions.FirstOrDefault(d => d.NodeType == typeof(TNodeType));

            if (decoration == null)
            {
                decoration = new MacroActionDecoration { NodeType = typeof(TNodeType) };
                _actions.Add(decoration);
            }

            return decoration;
        }

        public IMacroActionDecoration GetActionDecoForManual(string manualTypeId)
        {
            var actionDecoration = _actions.FirstOrDefault(d => d.Id == manualTypeId);

            if (actionDecoration == null)
            {
                actionDecoration = new MacroActionDecoration { Id = manualTypeId };
                _actions.Add(actionDecoration);
            }

            return actionDecoration;
        }
    }

    /// <summary>
    /// Collects condition decorations and the composition type chosen for each level.
    /// </summary>
    public class ConditionsDecoration : IConditions
    {
        private readonly List<IMacroConditionDecoration> _conditions = new List<IMacroConditionDecoration>();

        private readonly List<KeyValuePair<int, CompositionType>> _compositions = new List<KeyValuePair<int, CompositionType>>(); 

        public IEnumerable<IMacroConditionDecoration> ConditionDecs {  get {return _conditions;} }

        public IEnumerable<KeyValuePair<int, CompositionType>> Compositions { get { return _compositions; } }

        /// <summary>
        /// Only the first composition per level is kept. For example, AddComposition(1, a) then
        /// AddComposition(1, b) leaves level 1 with a. The list is in order of addition, not of
        /// level.
        /// </summary>
        public void AddComposition(int level, CompositionType type)
        {
            if (!_compositions.Any(p => p.Key == level))
            {
                _compositions.Add(new KeyValuePair<int, CompositionType>(level, type));
            }
        }

        /// <summary>
        /// Finds or creates the condition decoration for a node type; such entries have no Id and
        /// UseAsSchedule false.
        /// </summary>
        internal IMacroConditionDecoration GetConditionDecoForNodeType<TNodeType>()
        {
            var conditionDecoration = _conditions.FirstOrDefault(d => d.NodeType == typeof(TNodeType));

            if (conditionDecoration == null)
            {
                conditionDecoration = new MacroConditionDecoration { NodeType = typeof(TNodeType) };
                _conditions.Add(conditionDecoration);
            }

            return conditionDecoration;
        }

        /// <summary>
        /// Schedule and manual entries are both keyed by Id but filtered on UseAsSchedule, so one
        /// id can have a schedule entry and a manual entry side by side.
        /// </summary>
        internal IMacroConditionDecoration GetConditionDecoForSchedule(string scheduleId)
        {
            var conditionDecoration = _conditions.FirstOrDefault(d => d.Id == scheduleId && d.UseAsSchedule);

            if (conditionDecoration == null)
            {
                conditionDecoration = new MacroConditionDecoration {Id = scheduleId, UseAsSchedule = true};
                _conditions.Add(conditionDecoration);
            }

            return conditionDecoration;
        }

        /// <summary>
        /// Matches only entries that are not schedules, and stores a new one with UseAsSchedule set
        /// to false.
        /// </summary>
        internal IMacroConditionDecoration GetConditionDecoForManual(string manualTypeId)
        {
            var conditionDecoration = _conditions.FirstOrDefault(d => d.Id == manualTypeId && !d.UseAsSchedule);

            if (conditionDecoration == null)
            {
                conditionDecoration = new MacroConditionDecoration { Id = manualTypeId, UseAsSchedule = false };
                _conditions.Add(conditionDecoration);
            }

            return conditionDecoration;
        }

    }
}
