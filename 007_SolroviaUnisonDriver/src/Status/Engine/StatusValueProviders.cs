/*
 * Turns arm and disarm method calls into the set of status definitions they mask, and supplies two
 * small task actions that each update one stored method call. MaskCommandHelper.Initializer must
 * run first. It looks up the method primary keys of the reserved mask commands and the get-status
 * command. It also caches the status map, the resolver and the two disarm status definitions in
 * static fields that IsMaskCommand, IsGetMaskStatusCommand and Populate read. A caller fills a
 * MaskCommand's method, node type, raw parameters and cause text, then passes it to Populate,
 * which derives the remaining fields in place. Each task action opens and disposes its own data
 * context per run.
 */
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Status.Engine
{
	/// <summary>
	/// Carries one method call through Populate: the identifying fields, RawParams and CauseText
	/// are inputs, while IsSystem, Masked, MaskMode, MaskedStatusDefinitions, DueTime and
	/// MaskMessage are written by it.
	/// </summary>
	internal class MaskCommand
	{
		public int MethodCallPk { get; set; }

		public int NodePK { get; set; }

		public int MethodPK { get; set; }

		public int NodeTypePK { get; set; }

		public string NodePath { get; set; }

		public bool IsDeleted { get; set; }

		public long Version { get; set; }

		public bool IsSystem { get; set; }

		public bool Masked { get; set; }

		public MaskMode MaskMode { get; set; }

		public StatusDefinition[] MaskedStatusDefinitions { get; set; }

		internal DateTime? ActivationDateTime { get; set; }

		/// <summary>
		/// Keyed by parameter position; Populate reads key 0 and, for the custom disarm, also key
		/// 1.
		/// </summary>
		internal Dictionary<int, string> RawParams { get; set; }

		internal Abstractions.Enums.MethodResponseStatus CommandStatus { get; set; }

		internal DateTime? DueTime { get; set; }

		internal string MaskMessage { get; set; }

		internal string CauseText { get; set; }
	}

	internal class GetMaskStatusCommand : MaskCommand
	{
	}

	/// <summary>
	/// Groups a node's key and path with two MaskCommand slots, one for a system command and one
	/// for a node command.
	/// </summary>
	internal class MaskCommandRecord
	{
		public int NodePk { get; set; }

		public string NodePath { get; set; }
		public MaskCommand SystemMask { get; set; }
		public MaskCommand NodeMask { get; set; }
	}

	internal class MaskCommandHelper
	{
		/// <summary>
		/// Holds the method primary keys of the six reserved arm and disarm commands, filled by
		/// Initializer.
		/// </summary>
		private class MaskMap
		{
			public int Disarm { get; set; }

			public int DisarmAll { get; set; }

			public int DisarmCustom { get; set; }

			public int Arm { get; set; }

			public int SystemArm { get; set; }

			public int SystemDisarm { get; set; }

			/// <summary>
			/// True when pk equals any of the six stored keys; the get-status key is kept
			/// separately and does not count as a mask command.
			/// </summary>
			public bool ContainsKey(int pk)
			{
				return pk == Arm || pk == Disarm || pk == DisarmAll || pk == DisarmCustom || pk == SystemArm || pk == SystemDisarm;
			}
		}

		private static MaskMap _map;

		private static List<StatusNodeLink> _statusMap;

		private static IStatusResolver _statusResolver;

		private static int _getMaskStatusCommandPk;

		/// <summary>
		/// Resolved in Initializer; Populate lets only system commands mask this definition.
		/// </summary>
		internal static StatusDefinition DisarmedStatusDefinition;

		/// <summary>
		/// Resolved in Initializer; Populate lets only non-system commands mask this definition.
		/// </summary>
		internal static StatusDefinition DisarmedByAreaStatusDefinition;

		/// <summary>
		/// Relies on Initializer having run, since _map is only assigned there.
		/// </summary>
		public static bool IsMaskCommand(int methodPk)
		{
			return _map.ContainsKey(methodPk);
		}

		public static bool IsGetMaskStatusCommand(int methodPk)
		{
			return methodPk == _getMaskStatusCommandPk;
		}

		/// <summary>
		/// Must be called before the other helpers. Each reserved command ID is turned into this
		/// driver's method key through one data context, which is disposed before the two disarm
		/// definitions are resolved from the GlobalNodeStatuses properties.
		/// </summary>
		public static void Initializer(IUnisonDataContextFactory contextFactory, List<StatusNodeLink> statusMap, IStatusResolver statusResolver)
		{
			_map = new MaskMap();
			_statusMap = statusMap;
			_statusResolver = statusResolver;
			using (IUnisonDataContext context = contextFactory.NewContext())
			{
				_map.Disarm = DefineMethodPk(context, Common.Reserved.ReservedDriver.DriverSchema.GetCommandId<Common.Reserved.Command.DisarmDefault>().Value);
				_map.DisarmAll = DefineMethodPk(context, Common.Reserved.ReservedDriver.DriverSchema.GetCommandId<Common.Reserved.Command.DisarmAll>().Value);
				_map.DisarmCustom = DefineMethodPk(context, Common.Reserved.ReservedDriver.DriverSchema.GetCommandId<Common.Reserved.Command.DisarmCustom>().Value);
				_map.Arm = DefineMethodPk(context, Common.Reserved.ReservedDriver.DriverSchema.GetCommandId<Common.Reserved.Command.Arm>().Value);
				_map.SystemArm = DefineMethodPk(context, Common.Reserved.ReservedDriver.DriverSchema.GetCommandId<Common.Reserved.Command.SystemArm>().Value);
				_map.SystemDisarm = DefineMethodPk(context, Common.Reserved.ReservedDriver.DriverSchema.GetCommandId<Common.Reserved.Command.SystemDisarm>().Value);
				_getMaskStatusCommandPk = DefineMethodPk(context, Common.Reserved.ReservedDriver.DriverSchema.GetCommandId<Common.Reserved.Command.GetBlockStatus>().Value);
			}
			System.Reflection.PropertyInfo disarmProperty = Common.PropertyHelper.FindProperty((Common.Reserved.GlobalNodeStatuses p) => p.Disarm);
			System.Reflection.PropertyInfo disarmedByAreaProperty = Common.PropertyHelper.FindProperty((Common.Reserved.GlobalNodeStatuses p) => p.DisarmedByArea);
			DisarmedStatusDefinition = _statusResolver.FindStatusDefinition(disarmProperty);
			DisarmedByAreaStatusDefinition = _statusResolver.FindStatusDefinition(disarmedByAreaProperty);
		}

		/// <summary>
		/// Picks the first non-deleted method with this ID under the reserved driver's device type;
		/// First throws when there is no match, so initialisation fails if a reserved command is
		/// absent.
		/// </summary>
		private static int DefineMethodPk(IUnisonDataContext ctx, int methodId)
		{
			return ctx.Methods.Where((Method m) => m.MethodID == methodId && m.DeviceType.DeviceTypeID == Common.Reserved.ReservedDriver.DriverSchema.Id && !m.IsDeleted).Select((Method m) => m.Pk).First();
		}

		/// <summary>
		/// Reads an XML-serialised DateTime and returns it converted to local time; malformed XML
		/// or any other exception yields null instead of propagating.
		/// </summary>
		public static DateTime? ExtractTime(string paramData)
		{
			try
			{
				System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(DateTime));
				DateTime? dateTime = xmlSerializer.Deserialize(System.Xml.XmlReader.Create(new System.IO.StringReader(paramData))) as DateTime?;
				if (dateTime.HasValue)
				{
					return dateTime.Value.ToLocalTime();
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Fills the derived fields in place and returns the same instance. Arm and SystemArm give
		/// Masked false, so they mask nothing and take no cause text; SystemArm and SystemDisarm
		/// set IsSystem, which leaves the message empty.
		/// </summary>
		public static MaskCommand Populate(MaskCommand command)
		{
			command.IsSystem = (command.MethodPK == _map.SystemArm || command.MethodPK == _map.SystemDisarm);
			command.Masked = (command.MethodPK != _map.Arm && command.MethodPK != _map.SystemArm);
			if (command.MethodPK == _map.DisarmAll)
			{
				command.MaskMode = MaskMode.All;
			}
			else if (command.MethodPK == _map.DisarmCustom)
			{
				command.MaskMode = MaskMode.Custom;
			}
			else
			{
				command.MaskMode = MaskMode.Default;
			}
			List<StatusDefinition> definitions = new List<StatusDefinition>();
			if (command.Masked)
			{
				// A custom disarm takes its event keys from an XML list of ints in parameter 0 and
				// its due time from parameter 1; a missing parameter 0 or a null list masks
				// nothing.
				IEnumerable<int> eventPks = new int[0];
				string paramValue;
				if (command.MethodPK == _map.DisarmCustom)
				{
					if (command.RawParams.TryGetValue(0, out paramValue))
					{
						System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(System.Collections.Generic.List<int>));
						eventPks = (xmlSerializer.Deserialize(System.Xml.XmlReader.Create(new System.IO.StringReader(paramValue))) as System.Collections.Generic.List<int>);
						if (eventPks == null)
						{
							eventPks = new int[0];
						}
					}
					if (command.RawParams.TryGetValue(1, out paramValue))
					{
						command.DueTime = ExtractTime(paramValue);
					}
				}
				else
				{
					// Disarm and SystemDisarm mask only the node type's statuses marked blockable
					// by default, while DisarmAll masks every status linked to the node type. Only
					// Disarm and DisarmAll read a due time, from parameter 0, so SystemDisarm
					// never gets one.
					eventPks = ((command.MethodPK == _map.Disarm || command.MethodPK == _map.SystemDisarm) ? (from s in _statusMap
						where s.NodeTypePk == command.NodeTypePK && s.IsDefaultBlockable
						select s.EventPk) : (from s in _statusMap
						where s.NodeTypePk == command.NodeTypePK
						select s.EventPk));
					if ((command.MethodPK == _map.Disarm || command.MethodPK == _map.DisarmAll) && command.RawParams.TryGetValue(0, out paramValue))
					{
						command.DueTime = ExtractTime(paramValue);
					}
				}
				foreach (int pk in eventPks)
				{
					// Keys with no link to this node type, which a custom list can hold, are
					// skipped.
					if (_statusMap.Any((StatusNodeLink s) => s.EventPk == pk && s.NodeTypePk == command.NodeTypePK))
					{
						StatusDefinition statusDefinition = _statusResolver.FindStatusDefinition(pk);
						// Keeps each definition at most once. System commands may mask the
						// disarmed status but never the disarmed-by-area one, and node commands
						// the reverse.
						if (statusDefinition != null && (statusDefinition != DisarmedByAreaStatusDefinition || !command.IsSystem) && (statusDefinition != DisarmedStatusDefinition || command.IsSystem) && !definitions.Contains(statusDefinition))
						{
							definitions.Add(statusDefinition);
						}
					}
				}
			}
			command.MaskedStatusDefinitions = definitions.ToArray();
			// Only DisarmAll and DisarmCustom get a base text. For example, DisarmAll with a due
			// time and cause text X gives the DisarmedAll text, a space, the formatted
			// Blocked_Time text, then " - X". A plain Disarm with cause X gets just " - X",
			// because the time is added only to a non-empty base.
			command.MaskMessage = string.Empty;
			if (!command.IsSystem && !command.IsDeleted)
			{
				if (command.MaskMode == MaskMode.All)
				{
					command.MaskMessage = Properties.Resources.DisarmedAll;
				}
				else if (command.MaskMode == MaskMode.Custom)
				{
					command.MaskMessage = Properties.Resources.DesarmedCustom;
				}
				if (!string.IsNullOrEmpty(command.MaskMessage) && command.DueTime.HasValue)
				{
					command.MaskMessage = command.MaskMessage + " " + string.Format(Properties.Resources.Blocked_Time, command.DueTime.Value.ToLocalTime());
				}
				if (command.Masked && !string.IsNullOrEmpty(command.CauseText))
				{
					command.MaskMessage = command.MaskMessage + " - " + command.CauseText;
				}
			}
			return command;
		}
	}

	/// <summary>
	/// Soft-deletes one method call by setting IsDeleted; a call that is missing or already deleted
	/// leaves nothing to save.
	/// </summary>
	internal class DeleteCommandAction : ITaskExecutor
	{
		private readonly IUnisonDataContextFactory _factory;

		private readonly int _commandPk;

		public DeleteCommandAction(IUnisonDataContextFactory factory, int commandPk)
		{
			_factory = factory;
			_commandPk = commandPk;
		}

		public void Execute()
		{
			using (IUnisonDataContext context = _factory.NewContext())
			{
				MethodCall methodCall = context.MethodCalls.FirstOrDefault((MethodCall m) => m.Pk == _commandPk && !m.IsDeleted);
				if (methodCall != null)
				{
					methodCall.IsDeleted = true;
					context.SaveChanges();
				}
			}
		}
	}

	/// <summary>
	/// Writes response status value 10 onto one non-deleted method call in its own context; if none
	/// matches, nothing is saved.
	/// </summary>
	internal class InProgressCommandAction : ITaskExecutor
	{
		private readonly IUnisonDataContextFactory _factory;

		private readonly int _commandPk;

		public InProgressCommandAction(IUnisonDataContextFactory factory, int commandPk)
		{
			_factory = factory;
			_commandPk = commandPk;
		}

		public void Execute()
		{
			using (IUnisonDataContext context = _factory.NewContext())
			{
				MethodCall methodCall = context.MethodCalls.FirstOrDefault((MethodCall m) => m.Pk == _commandPk && !m.IsDeleted);
				if (methodCall != null)
				{
					methodCall.ResponseStatus = 10;
					context.SaveChanges();
				}
			}
		}
	}
}
