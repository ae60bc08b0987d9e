/*
 * Fluent writers that record macro and node type schema settings by changing decoration objects in
 * place. MacroSchemaWriter is the root for macros. It returns itself for its Details, ManualTypes,
 * Conditions and Actions sections, and it creates child writers for manual types, conditions,
 * compositions and actions. Each child writer holds the decoration it fills and a reference to a
 * parent writer, and forwards InjectAt and the section properties to that parent, so a chain can
 * jump back to any section. NodeTypeSchemaWriter<T> does the same for one node type T, writing
 * command and status links into repositories passed in by its creator. Some calls depend on
 * earlier ones; for example, SetDefaultValue only finds statuses that a Field call has already
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Macros;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
	/// <summary>
	/// Registers status properties of TStatusBag on one condition decoration. Each non-enum Field
	/// overload returns this so that further fields can be chained. The enum overloads instead
	/// return a label writer for the status they just added, and that label writer also inherits
	/// every Field overload.
	/// </summary>
	class MacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> : MacroNodeTypeConditionSchemaWriter,  IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag>
	{
		/// <summary>
		/// The same decoration is also handed to the base constructor, so this writer and its base
		/// class act on one object.
		/// </summary>
		private readonly IMacroConditionDecoration _deco;
		private readonly IMacroConditionSchemaWriter _dataSource;
		/// <summary>
		/// Only one of _parent and _manualParent is set, depending on which constructor ran; the
		/// other stays null.
		/// </summary>
		private readonly MacroNodeTypeConditionSchemaWriter _parent;
		private readonly MacroManualNodeTypeConditionSchemaWriter _manualParent;

		public MacroNodeTypeConditionStatusFieldSchemaWriter(IMacroConditionSchemaWriter dataSource, IMacroConditionDecoration deco, MacroNodeTypeConditionSchemaWriter parent) : base(dataSource, deco)
		{
			_deco = deco;
			_parent = parent;
			_dataSource = dataSource;
		}

		public MacroNodeTypeConditionStatusFieldSchemaWriter(IMacroConditionSchemaWriter dataSource, IMacroConditionDecoration deco, MacroManualNodeTypeConditionSchemaWriter parent) : base(dataSource, deco)
		{
			_deco = deco;
			_manualParent = parent;
			_dataSource = dataSource;
		}

		/// <summary>
		/// Bool statuses are always registered with ComparisonType.EqualTo; the property is taken
		/// from the member the lambda selects.
		/// </summary>
		public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(Expression<Func<TStatusBag, bool>> statusProperty)
		{
			_deco.AddStatus(PropertyHelper.FindProperty(statusProperty), ComparisonType.EqualTo);
			return this;
		}

		public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(Expression<Func<TStatusBag, bool>> statusProperty, string name, System.Drawing.Bitmap icon = null)
		{
			_deco.AddManualStatus(PropertyHelper.FindProperty(statusProperty), name, ComparisonType.EqualTo, icon);
			return this;
		}

		/// <summary>
		/// Without a comparison argument, AddStatus is called with the property alone, and the
		/// decoration picks the comparison.
		/// </summary>
		public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(Expression<Func<TStatusBag, int>> statusProperty)
		{
			_deco.AddStatus(PropertyHelper.FindProperty(statusProperty));
			return this;
		}

		public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(Expression<Func<TStatusBag, int>> statusProperty, ComparisonType comparison)
		{
			_deco.AddStatus(PropertyHelper.FindProperty(statusProperty), comparison);
			return this;
		}

		/// <summary>
		/// As with the unnamed int overload, no comparison is passed, so the decoration's own
		/// choice applies to this named status.
		/// </summary>
		public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(Expression<Func<TStatusBag, int>> statusProperty, string name, System.Drawing.Bitmap icon = null)
		{
			_deco.AddManualStatus(PropertyHelper.FindProperty(statusProperty), name, icon);
			return this;
		}

		public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(Expression<Func<TStatusBag, int>> statusProperty, string name, ComparisonType comparison, System.Drawing.Bitmap icon = null)
		{
			_deco.AddManualStatus(PropertyHelper.FindProperty(statusProperty), name, comparison, icon);
			return this;
		}

		/// <summary>
		/// AddEnumStatus returns the detail it created for this property. The new label writer is
		/// bound to that detail, so later Label calls name values of this status only. It receives
		/// the same data source, decoration and node-type parent.
		/// </summary>
		public IMacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum> Field<TEnum>(Expression<Func<TStatusBag, TEnum>> statusProperty) where TEnum : struct, IConvertible
		{
			MacroConditionStatusDetail detail = _deco.AddEnumStatus<TEnum>(PropertyHelper.FindProperty(statusProperty));
			return new MacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum>(_dataSource, _deco, _parent, detail);
		}

		public IMacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum> Field<TEnum>(Expression<Func<TStatusBag, TEnum>> statusProperty, string name, System.Drawing.Bitmap icon = null) where TEnum : struct, IConvertible
		{
			MacroConditionStatusDetail detail = _deco.AddEnumStatus<TEnum>(PropertyHelper.FindProperty(statusProperty), name, icon);
			return new MacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum>(_dataSource, _deco, _parent, detail);
		}

		/// <summary>
		/// String statuses always need a display name, and the mask defaults to an empty string. No
		/// comparison is passed here, unlike the next overload.
		/// </summary>
		public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(Expression<Func<TStatusBag, string>> statusProperty, string name, string mask = "", System.Drawing.Bitmap icon = null)
		{
			_deco.AddManualStringStatus(PropertyHelper.FindProperty(statusProperty), name, mask, icon);
			return this;
		}

		public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(Expression<Func<TStatusBag, string>> statusProperty, string name, ComparisonType comparison, string mask = "", System.Drawing.Bitmap icon = null)
		{
			_deco.AddManualStringStatus(PropertyHelper.FindProperty(statusProperty), name, mask, comparison, icon);
			return this;
		}


		/// <summary>
		/// The selected property is converted with ToBasePropertyInfo and compared against each
		/// stored status with IsEquivalent, and the first match gets the default. The status must
		/// already have been added by a Field call on this decoration; otherwise a
		/// KeyNotFoundException is thrown and nothing changes.
		/// </summary>
		public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> SetDefaultValue(Expression<Func<TStatusBag, string>> statusProperty, string defaultValue)
		{
			var prop = PropertyHelper.FindProperty(statusProperty);
			var baseProp = PropertyHelper.ToBasePropertyInfo(prop);
			MacroConditionStatusDetail status = _deco.Statuses.FirstOrDefault(s => PropertyHelper.IsEquivalent(s.PropertyInfo, baseProp));
			if (status == null)
			{
				throw new KeyNotFoundException("Cannot find the specified status");
			}

			status.DefaultValue = defaultValue;
			return this;
		}
	}

	/// <summary>
	/// Adds Label to the field writer so that enum values of one status can be named. All Field
	/// overloads are inherited, so a chain can move on to the next field after labelling.
	/// </summary>
	class MacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum>
		: MacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag>, IMacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum> where TEnum : struct, IConvertible
	{
		private readonly IMacroConditionDecoration _deco;
		/// <summary>
		/// The status detail that AddEnumStatus created in the Field call that produced this
		/// writer.
		/// </summary>
		private readonly MacroConditionStatusDetail _status;

		public MacroNodeTypeConditionStatusLabelSchemaWriter(IMacroConditionSchemaWriter dataSource, IMacroConditionDecoration deco, MacroNodeTypeConditionSchemaWriter parent, MacroConditionStatusDetail status) : base(dataSource, deco, parent)
		{
			_status = status;
			_deco = deco;
		}

		/// <summary>
		/// Names one enum value of the bound status through SetLabel; repeated calls label further
		/// values of the same status.
		/// </summary>
		public IMacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum> Label(TEnum value, string name)
		{
			_status.SetLabel(value, name);
			return this;
		}
	}

	/// <summary>
	/// Records a composition type for each condition level on the shared IConditions object. Level
	/// returns this, so several levels can be set in one chain.
	/// </summary>
	class ConditionCompositionsSchemaWriter : MacroTypeConditionSchemaWriter, IMacroConditionCompositionsSchemaWriter
	{
		private readonly IConditions _deco;

		public ConditionCompositionsSchemaWriter(IMacroConditionSchemaWriter dataSource, IConditions deco) : base(dataSource)
		{
			_deco = deco;
		}

		public IMacroConditionCompositionsSchemaWriter Level(int level, CompositionType compostionType)
		{
			_deco.AddComposition(level, compostionType);
			return this;
		}
	}
	/// <summary>
	/// Adds instances to one manual type decoration. Type, InjectAt and the section properties are
	/// forwarded to the parent writer, so a chain can move on to another manual type or section.
	/// </summary>
	class MacroManualTypeInstanceSchemaWriter : IMacroManualTypeInstanceSchemaWriter
	{
		private readonly IMacroManualTypeSchemaWriter _parent;
        private readonly IMacroManualTypeDecoration _deco;

		public MacroManualTypeInstanceSchemaWriter(IMacroManualTypeSchemaWriter parentWriter, IMacroManualTypeDecoration deco)
		{
			_parent = parentWriter;
			_deco = deco;
		}

		/// <summary>
		/// The instance is added to the manual type decoration this writer was created for.
		/// </summary>
		public IMacroManualTypeInstanceSchemaWriter AddInstance(string id, string name) 
		{
			_deco.AddManualInstance(id, name);
			return this;
		}

		public IMacroManualTypeInstanceSchemaWriter Type(string manualTypeId, string name, System.Drawing.Bitmap icon = null)
		{
			return _parent.Type(manualTypeId, name, icon);
		}


		public IMacroSchemaWriter InjectAt<TParentNodeType>()
		{
			return _parent.InjectAt<TParentNodeType>();
		}

		public IMacroDetailSchemaWriter Details { get { return _parent.Details; } }
		public IMacroManualTypeSchemaWriter ManualTypes { get { return _parent.ManualTypes; } }
		public IMacroConditionSchemaWriter Conditions { get { return _parent.Conditions; } }
		public IMacroActionSchemaWriter Actions { get { return _parent.Actions; } }
	}

	/// <summary>
	/// Records commands on one action decoration, which belongs either to a node type or to a
	/// manual node type. Commands returns this writer itself. Navigation calls, including
	/// NodeTypeAction and ManualNodeTypeAction, go to the parent, which creates a writer for
	/// another decoration.
	/// </summary>
	class MacroNodeTypeActionSchemaWriter : IMacroNodeTypeActionSchemaWriter, IMacroActionCommandSchemaWriter
	{
		private readonly IMacroActionSchemaWriter _parent;
		private readonly IMacroActionDecoration _deco;

		public MacroNodeTypeActionSchemaWriter(IMacroActionSchemaWriter parent, IMacroActionDecoration deco)
		{
			_parent = parent;
			_deco = deco;
		}

		public IMacroSchemaWriter InjectAt<TParentNodeType>()
		{
			return _parent.InjectAt<TParentNodeType>();
		}
		public IMacroDetailSchemaWriter Details { get { return _parent.Details; } }
		public IMacroManualTypeSchemaWriter ManualTypes { get { return _parent.ManualTypes; } }
		public IMacroConditionSchemaWriter Conditions { get { return _parent.Conditions; } }
		public IMacroActionSchemaWriter Actions { get { return _parent.Actions; } }
		public IMacroNodeTypeActionSchemaWriter NodeTypeAction<TNodeType>()
		{
			return _parent.NodeTypeAction<TNodeType>();
		}

		public IMacroNodeTypeActionSchemaWriter ManualNodeTypeAction(string manualNodeTypeId)
		{
			return _parent.ManualNodeTypeAction(manualNodeTypeId);
		}

		public IMacroActionCommandSchemaWriter Commands {  get { return this; } }
		

		/// <summary>
		/// Adds the command to the decoration and returns a detail writer for it. That writer
		/// inherits this class with the same parent and decoration, so after adding parameters a
		/// chain can call Add again or move on.
		/// </summary>
		public IMacroActionCommandDetailSchemaWriter Add(string commandId, string name, System.Drawing.Bitmap icon = null)
		{
			var commandDetail = _deco.AddCommand(commandId, name, icon);
			return new MacroActionCommandDetailSchemaWriter(_parent, _deco, commandDetail);
		}
	}
		 

	/// <summary>
	/// Adds parameters to the single command detail it was created for. Through its base class it
	/// can also add further commands or navigate to other sections.
	/// </summary>
	class MacroActionCommandDetailSchemaWriter : MacroNodeTypeActionSchemaWriter, IMacroActionCommandDetailSchemaWriter
	{
		private readonly MacroActionCommandDetail _commandDetails;
		public MacroActionCommandDetailSchemaWriter(IMacroActionSchemaWriter parent, IMacroActionDecoration deco, MacroActionCommandDetail detail) : base(parent, deco)
		{
			_commandDetails = detail;
		}
		/// <summary>
		/// Every parameter is passed to AddOrUpdateParam with the given id and display name.
		/// </summary>
		public IMacroActionCommandDetailSchemaWriter WithStringParam(string paramId, string name)
		{
			_commandDetails.AddOrUpdateParam(new MacroActionCommandStringParam() { Id = paramId, Name = name });
			return this;
		}

		public IMacroActionCommandDetailSchemaWriter WithIntegerParam(string paramId, string name)
		{
			// Without explicit bounds, an integer parameter gets MinValue 0 and MaxValue
			// int.MaxValue, so negative values fall outside its range.
			_commandDetails.AddOrUpdateParam(new MacroActionCommandIntegerParam() { Id = paramId, Name = name, MinValue = 0, MaxValue = int.MaxValue });
			return this;
		}

		public IMacroActionCommandDetailSchemaWriter WithIntegerParam(string paramId, string name, int minValue, int maxValue)
		{
			_commandDetails.AddOrUpdateParam(new MacroActionCommandIntegerParam() { Id = paramId, Name = name, MinValue = minValue, MaxValue = maxValue });
			return this;
		}
	}

	/// <summary>
	/// Root writer for one macro type. It implements all five section interfaces on one object, and
	/// each section property returns this. Detail calls set properties of the macro decoration
	/// through reflection. The condition and action methods fetch per-node-type or manual
	/// decorations from it and wrap them in child writers that point back here.
	/// </summary>
	class MacroSchemaWriter : IMacroSchemaWriter, IMacroDetailSchemaWriter, IMacroManualTypeSchemaWriter, IMacroConditionSchemaWriter, IMacroActionSchemaWriter
	{
		private readonly IDriverSchemaProgrammaticWriter _writer;
		private readonly TypeDecoration<Schema.Decoration.MacroDecoration> _deco;

		public MacroSchemaWriter(IDriverSchemaProgrammaticWriter writer, TypeDecoration<Schema.Decoration.MacroDecoration> macroDecoration)
		{
			_writer = writer;
			_deco = macroDecoration;
		}
			
		/// <summary>
		/// Gets the node type entry for the decorated macro type and sets its ManualCreateFrom to
		/// TParentNodeType. It then looks for the node properties equivalent to Macro.Actions and
		/// Macro.Conditions. Each one it finds gets raw serialise and deserialise delegates and an
		/// empty XML element as its default. A property that is not found is skipped without error.
		/// </summary>
		public IMacroSchemaWriter InjectAt<TParentNodeType>()
		{

			var node = _writer.NodeType(_deco.DecoratedType);
			node.Details.ManualCreateFrom = typeof(TParentNodeType);
			
			// Macro.Actions serves as the reference property, and IsEquivalent matches it against
			// each property recorded on the node type.
			var actionsProperty = PropertyHelper.FindProperty<Macro>(p => p.Actions);
			var actionProperty = node.Properties.FirstOrDefault(w => PropertyHelper.IsEquivalent(w.Property, actionsProperty));
			if (actionProperty != null)
			{
				actionProperty.Details.Serialize = RawAction.Serailse;
				actionProperty.Details.Deserialize = RawAction.Deserialise;
				// New macros therefore start with an empty Actions element rather than no value.
				actionProperty.Details.DefaultValue = "<Actions />";
			}

			var conditionsProperty = PropertyHelper.FindProperty<Macro>(p => p.Conditions);
			var conditionProperty = node.Properties.FirstOrDefault(w => PropertyHelper.IsEquivalent(w.Property, conditionsProperty));
			if (conditionProperty != null)
			{
				conditionProperty.Details.Serialize = RawCondition.Serialise;
				conditionProperty.Details.Deserialize = RawCondition.Deserialise;
				// Conditions likewise default to an empty Conditions element.
				conditionProperty.Details.DefaultValue = "<Conditions />";
			}

			return this;
		}
		
		public IMacroDetailSchemaWriter Details { get { return this; } }
		public IMacroManualTypeSchemaWriter ManualTypes { get { return this; } }
		public IMacroConditionSchemaWriter Conditions { get { return this; } }
		public IMacroActionSchemaWriter Actions { get { return this; } }
		
		/// <summary>
		/// Writes the value through reflection to the property that a Detail lambda selected on
		/// IMacroDecoration. The value is boxed as object here.
		/// </summary>
		private void SetupDetailsProperty(PropertyInfo pInfo, object value)
		{
			pInfo.SetValue(_deco.Decoration, value);
		}

		public IMacroDetailSchemaWriter Detail(Expression<Func<IMacroDecoration, int>> prop, int value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return this;
		}

		/// <summary>
		/// This overload takes a plain int, so it can set the nullable detail but never clear it to
		/// null.
		/// </summary>
		public IMacroDetailSchemaWriter Detail(Expression<Func<IMacroDecoration, int?>> prop, int value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return this;
		}

		public IMacroDetailSchemaWriter Detail(Expression<Func<IMacroDecoration, string>> prop, string value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return this;
		}

		public IMacroDetailSchemaWriter Detail(Expression<Func<IMacroDecoration, Type>> prop, Type value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return this;
		}

		public IMacroDetailSchemaWriter Detail(Expression<Func<IMacroDecoration, bool>> prop, bool value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return this;
		}

		/// <summary>
		/// Fetches the manual type decoration for manualTypeId and overwrites its name and icon.
		/// The returned writer adds instances to that decoration.
		/// </summary>
		public IMacroManualTypeInstanceSchemaWriter Type(string manualTypeId, string name, System.Drawing.Bitmap icon = null)
		{
			var manualTypeDeco = _deco.Decoration.GetManualType(manualTypeId);
			manualTypeDeco.Name = name;
			manualTypeDeco.Icon = icon;
			return new MacroManualTypeInstanceSchemaWriter(this, manualTypeDeco);
		}
		
		/// <summary>
		/// Each call wraps the condition decoration returned for TNodeType in a new writer whose
		/// parent is this root.
		/// </summary>
		public IMacroNodeTypeConditionSchemaWriter NodeTypeCondition<TNodeType>() where TNodeType:class
		{
			var macroConditionDeco = _deco.Decoration.GetConditionDecoForNodeType<TNodeType>();
			return new MacroNodeTypeConditionSchemaWriter(this, macroConditionDeco);
		}
		public IMacroManualNodeTypeConditionSchemaWriter ManualNodeTypeCondition(string id)
		{
			var macroConditionDeco = _deco.Decoration.GetConditionDecoForManual(id);
			return new MacroManualNodeTypeConditionSchemaWriter(this, macroConditionDeco);
		}
		
		/// <summary>
		/// Uses the type's FullName as the id, so this overload and the string overload meet when
		/// the string is that full name.
		/// </summary>
		public IMacroConditionSchemaWriter ScheduleCondition<TScheduleType>()
		{
			return ScheduleCondition(typeof(TScheduleType).FullName);
		}
		public IMacroConditionSchemaWriter ScheduleCondition(string id)
		{
			// The returned decoration is discarded; the call is made only for its effect on the
			// macro decoration.
			_deco.Decoration.GetConditionDecoForSchedule(id);
			return this;
		}
		/// <summary>
		/// Each access creates a new compositions writer, but every one of them writes to the same
		/// Conditions object.
		/// </summary>
		public IMacroConditionCompositionsSchemaWriter Compositions { get { return new ConditionCompositionsSchemaWriter(this, _deco.Decoration.Conditions); } }
		
		/// <summary>
		/// Creates an action writer over the action decoration returned for TNodeType.
		/// </summary>
		public IMacroNodeTypeActionSchemaWriter NodeTypeAction<TNodeType>()
		{
			IMacroActionDecoration actionDeco = _deco.Decoration.GetActionDecoForNodeType<TNodeType>();
			return new MacroNodeTypeActionSchemaWriter(this, actionDeco);
		}
		
		public IMacroNodeTypeActionSchemaWriter ManualNodeTypeAction(string manualNodeTypeId)
		{
			IMacroActionDecoration actionDeco = _deco.Decoration.GetActionDecoForManual(manualNodeTypeId);
			return new MacroNodeTypeActionSchemaWriter(this, actionDeco);
		}
	}
			
	/// <summary>
	/// Writes the schema for one node type T. Details, Properties, Commands and Statuses all return
	/// this object. Detail calls set decoration properties through reflection. Command links and
	/// status links go into the repositories passed to the constructor, keyed by T.
	/// </summary>
	class NodeTypeSchemaWriter<T> : INodeTypeDetailSchemaWriter<T>, INodeTypeSchemaWriter<T>, INodeTypePropertyWriter<T>, INodeTypeCommandsLinkWriter<T>, INodeTypeStatusLinkWriter<T>
	{
				
		private readonly NodeTypeDecoration<T> _decoration;
		private readonly CommandLinkRepository _commandLinkRepo;
		private readonly StatusLinkRepository _statusLinkRepo;

		internal NodeTypeSchemaWriter(NodeTypeDecoration<T> nodeTypeDecoration, CommandLinkRepository commandLinkRepo, StatusLinkRepository statusLinkRepo)
		{
			_decoration = nodeTypeDecoration;
			_commandLinkRepo = commandLinkRepo;
			_statusLinkRepo = statusLinkRepo;
		}

		public INodeTypeDetailSchemaWriter<T> Details { get { return this; } }
		public INodeTypePropertyWriter<T> Properties { get { return this; } }
		public INodeTypeCommandsLinkWriter<T> Commands { get { return this; } }
		public INodeTypeStatusLinkWriter<T> Statuses { get { return this; } }

		/// <summary>
		/// Reflection write onto the decoration object, as in the macro writer; the property comes
		/// from a lambda over INodeTypeDecoration.
		/// </summary>
		private void SetupDetailsProperty(PropertyInfo pInfo, object value)
		{
			pInfo.SetValue(_decoration.Decoration, value);
		}

		public INodeTypeDetailSchemaWriter<T> Detail(Expression<Func<INodeTypeDecoration, int>> prop, int value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			// Returns Details, which is this writer, so further Detail calls can follow.
			return Details;
		}

		public INodeTypeDetailSchemaWriter<T> Detail(Expression<Func<INodeTypeDecoration, string>> prop, string value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return Details;
		}

		public INodeTypeDetailSchemaWriter<T> Detail(Expression<Func<INodeTypeDecoration, bool>> prop, bool value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return Details;
		}

		public INodeTypeDetailSchemaWriter<T> Detail(Expression<Func<INodeTypeDecoration, NodeTypeCategory>> prop, NodeTypeCategory value)
   	 	{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return Details;
		}

		public INodeTypeDetailSchemaWriter<T> Detail(Expression<Func<INodeTypeDecoration, NodeTypeFlags>> prop, NodeTypeFlags value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return Details;
		}

		public INodeTypeDetailSchemaWriter<T> Detail(Expression<Func<INodeTypeDecoration, Type>> prop, Type value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return Details;
		}

		public INodeTypeDetailSchemaWriter<T> Detail(Expression<Func<INodeTypeDecoration, System.Drawing.Bitmap>> prop, System.Drawing.Bitmap value)
		{
			SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
			return Details;
		}

		/// <summary>
		/// Returns a property detail writer over the decoration that _decoration.Property gives for
		/// the selected member, with this writer passed along as its parent.
		/// </summary>
		public INodeTypePropertyDetailSchemaWriter<T> Property(Expression<Func<T, object>> property)
		{
			var propertyDecoration = _decoration.Property(property);
			return new NodeTypePropertyDetailSchemaWriter<T>(propertyDecoration, this);
		}

		#region Commands Link
		public INodeTypeCommandsLinkWriter<T> Link<TCommand>()
		{
			// The result is not used; the call is made only for its effect in the command link
			// repository.
			_commandLinkRepo.GetOrDefault<TCommand, T>();
			return this;
		}

		/// <summary>
		/// Stores the selected status property, comparator and value on the link for TCommand and
		/// T. For example, passing a selected status property, a comparator and 3 records that
		/// property, that comparator and the number 3 on the link.
		/// </summary>
		public INodeTypeCommandsLinkWriter<T> Link<TCommand, TStatuses>(Expression<Func<TStatuses, object>> targetStatus, TermComparator comparor, int comparedValue)
		{
			var pInfo = PropertyHelper.FindProperty(targetStatus);
			CommandLink<TCommand, T> commandLinkDeco =_commandLinkRepo.GetOrDefault<TCommand, T>();
			commandLinkDeco.Event = pInfo;
			commandLinkDeco.Comparor = comparor;
			commandLinkDeco.ComparedValue = comparedValue;
			return this;
		}
		#endregion Commands Link

		#region Status Link
		/// <summary>
		/// Status links are keyed by node type T and the status property. Overloads that take no
		/// alarm pass null, which is then written to the link's Alarm.
		/// </summary>
		private void SetupStatusLink(PropertyInfo statusPropertyInfo, GlobalAlarmType? alarm)
		{
			var link = _statusLinkRepo.GetOrDefault(typeof(T), statusPropertyInfo);
			link.Alarm = alarm;
		}

		public INodeTypeStatusLinkWriter<T> Link<TStatuses>(Expression<Func<TStatuses, bool>> targetProperty)
		{
			SetupStatusLink(PropertyHelper.FindProperty(targetProperty), null);
			return this;
		}

		public INodeTypeStatusLinkWriter<T> Link<TStatuses>(Expression<Func<TStatuses, int>> targetProperty)
		{
			SetupStatusLink(PropertyHelper.FindProperty(targetProperty), null);
			return this;
		}

		public INodeTypeStatusLinkWriter<T> Link<TStatuses, TEnum>(Expression<Func<TStatuses, TEnum>> targetProperty) where TEnum : struct, IConvertible
		{
			SetupStatusLink(PropertyHelper.FindProperty(targetProperty), null);
			return this;
		}

		/// <summary>
		/// Removes the link stored for T and the selected property.
		/// </summary>
		public INodeTypeStatusLinkWriter<T> Unlink<TStatuses>(Expression<Func<TStatuses, object>> targetProperty)
		{
			_statusLinkRepo.Remove(typeof(T), PropertyHelper.FindProperty(targetProperty));
			return this;
		}

		/// <summary>
		/// Creates a batch writer over this writer; no property of TStatus is linked at this point.
		/// </summary>
		public INodeTypeBatchStatusLinkWriter<T, TStatus> BatchLink<TStatus>()
		{
			return new NodeTypeBatchStatusLinkWriter<T, TStatus>(this);
		}
		/// <summary>
		/// Links every public instance property of TStatus that is both readable and writable and
		/// whose type is an enum, bool or int, with no alarm. For example, string or int?
		/// properties fail the filter and are not linked. The returned batch writer then works on
		/// the same node type.
		/// </summary>
		public INodeTypeBatchStatusLinkWriter<T, TStatus> BatchLinkAll<TStatus>()
		{
			Type type = typeof(TStatus);
			foreach (var pInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && (p.PropertyType.IsEnum || p.PropertyType == typeof(bool) || p.PropertyType == typeof(int))))
			{
				SetupStatusLink(pInfo, null);
			}
			return new NodeTypeBatchStatusLinkWriter<T, TStatus>(this);
		}
		/// <summary>
		/// Same link as the overload without an alarm, but Alarm is set to the given value.
		/// </summary>
		public INodeTypeStatusLinkWriter<T> Link<TStatuses>(Expression<Func<TStatuses, bool>> targetProperty, GlobalAlarmType alarm)
		{
			SetupStatusLink(PropertyHelper.FindProperty(targetProperty), alarm);
			return this;
		}

		public INodeTypeStatusLinkWriter<T> Link<TStatuses>(Expression<Func<TStatuses, int>> targetProperty, GlobalAlarmType alarm)
		{
			SetupStatusLink(PropertyHelper.FindProperty(targetProperty), alarm);
			return this;
		}

		public INodeTypeStatusLinkWriter<T> Link<TStatuses, TEnum>(Expression<Func<TStatuses, TEnum>> targetProperty, GlobalAlarmType alarm) where TEnum : struct, IConvertible
		{
			SetupStatusLink(PropertyHelper.FindProperty(targetProperty), alarm);
			return this;
		}
		#endregion Status Link
	}
}
