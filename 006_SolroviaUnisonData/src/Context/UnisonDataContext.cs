/*
 * An Entity Framework 6 context that exposes the application's entity sets and turns deletions of
 * keyed entities into soft deletes. On every save, tracked entries marked Deleted whose entity
 * implements IKey are rewritten as an SQL UPDATE that sets IsDeleted = 1 on the mapped table.
 * Those entries are then marked Unchanged, so the base save does not issue a DELETE for them.
 * Table names come from storage metadata and are cached per type in _entityMappingCache. The
 * constructor that takes an existing connection sets the static
 * UnisonDataConfiguration.UsingTransaction flag, and disposing that same context clears it.
 */
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Data.Extensions;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using System.Data.SqlClient;

namespace Solrovia.Unison.Data.Context
{
	internal partial class UnisonDataContext : DbContext, IUnisonDataContext
	{
		/// <summary>
		/// Records which constructor ran, so Dispose clears the static transaction flag only for a
		/// context that set it.
		/// </summary>
		private readonly bool _inTransaction;
		/// <summary>
		/// Lets Dispose run its body once; later calls do nothing.
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Leaves UnisonDataConfiguration.UsingTransaction untouched, so it keeps whatever value
		/// another context gave it.
		/// </summary>
		public UnisonDataContext(string connectionString) : base(connectionString)
		{
			_inTransaction = false;
		}

		/// <summary>
		/// Wraps an existing connection, and contextOwnsConnection tells EF whether disposing this
		/// context also disposes that connection. The static flag stays true until this context is
		/// disposed, and any other code that reads it sees that value.
		/// </summary>
		public UnisonDataContext(System.Data.Common.DbConnection conn, bool contextOwnsConnection) : base(conn, contextOwnsConnection)
		{
			UnisonDataConfiguration.UsingTransaction = true;
			_inTransaction = true;
		}

		public override int SaveChanges()
		{
			// ProcessDeletes sits inside the try, so failures in the soft-delete UPDATEs are
			// logged as well. Those UPDATEs run at once through ExecuteSqlCommand, before
			// base.SaveChanges, and a later failure in the base save does not roll them back
			// unless an enclosing transaction does.
			try
			{
				ProcessDeletes();
				return base.SaveChanges();
			}
			catch (System.Data.Entity.Validation.DbEntityValidationException e)
			{
				// Validation failures are caught before the general case and logged with the
				// current process stack trace, then each entity's validation errors are logged.
				SupervisorLog.Error("Failed to Save Changes" + Environment.NewLine + "Full Stack: " + Environment.NewLine + Environment.StackTrace, e, "SaveChanges");
				e.LogValidationErrors();
				// A bare throw rethrows the original exception with its stack intact.
				throw;
			}
			catch (Exception e)
			{
				// Any other failure is logged the same way, then its inner exception chain is
				// logged before it is rethrown.
				SupervisorLog.Error("Failed to Save Changes (general exception)" + Environment.NewLine + "Full Stack: " + Environment.NewLine + Environment.StackTrace, e, "SaveChanges");
				e.LogInnerException();
				throw;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The base context is disposed before _isDisposed is set, so if base.Dispose throws, a
			// later call tries again.
			if (!IsDisposed)
			{
				if (_inTransaction)
				{
					UnisonDataConfiguration.UsingTransaction = false;
				}

				base.Dispose(disposing);
				_isDisposed = true;
			}
		}

		#region IUnisonDataContext Members

		public bool IsDisposed
		{
			get { return _isDisposed; }
		}

		/// <summary>
		/// Reads and writes the timeout of the underlying ObjectContext, in seconds; null means the
		/// provider's default applies.
		/// </summary>
		public int? CommandTimeout
		{
			get { return ((System.Data.Entity.Infrastructure.IObjectContextAdapter)this).ObjectContext.CommandTimeout; }
			set { ((System.Data.Entity.Infrastructure.IObjectContextAdapter)this).ObjectContext.CommandTimeout = value; }
		}

		/// <summary>
		/// When true, this delegates to the logging override. When false, it does the same
		/// soft-delete step and base save, but any exception reaches the caller without being
		/// logged.
		/// </summary>
		public virtual int SaveChanges(bool logExceptions)
		{
			if (logExceptions)
			{
				return SaveChanges();
			}
			else
			{
				ProcessDeletes();
				return base.SaveChanges();
			}
		}

		/// <summary>
		/// For an entity this context does not track, Entry reports Detached rather than attaching
		/// it.
		/// </summary>
		public EntityState GetEntityState<TEntity>(TEntity entity)
			where TEntity : class
		{
			return this.Entry<TEntity>(entity).State;
		}

		private void ProcessDeletes()
		{
			// ToList takes a snapshot first, because the loop changes entry states and would
			// otherwise alter the tracker while it is being enumerated.
			var changes = ChangeTracker.Entries().Where(e => e.State == EntityState.Deleted).ToList();
			foreach (var dbEntityEntry in changes)
			{
				var keyBase = dbEntityEntry.Entity as IKey;
				// Deleted entities that do not implement IKey stay Deleted, so base.SaveChanges
				// removes their rows with a real DELETE.
				if (keyBase != null)
				{
					string tableName = GetTableName(dbEntityEntry.Entity.GetType());
					// The table name is built from metadata and inserted into the SQL text, while
					// the key is passed as a parameter. For example, an entity mapped to schema
					// dbo and table Cards with Pk 7 produces UPDATE [dbo].[Cards] SET IsDeleted =
					// 1 WHERE Pk = @id, with @id = 7.
					string sql = $"UPDATE {tableName} SET IsDeleted = 1 WHERE Pk = @id";
					Database.ExecuteSqlCommand(sql, new SqlParameter("@id", keyBase.Pk));
					// Setting the entry to Unchanged stops base.SaveChanges from issuing a DELETE
					// for the row that was just flagged.
					dbEntityEntry.State = EntityState.Unchanged;
				}
			}
		}

		/// <summary>
		/// Maps a CLR type to its bracket-quoted storage table by searching the storage-space
		/// (SSpace) entity sets for one whose name equals the entity's class name.
		/// </summary>
		private string GetTableName(Type entityType)
		{
			System.Data.Entity.Core.Metadata.Edm.EntitySetBase entitySet;
			// The cache is keyed by the type passed in, so a proxy type and its base entity type
			// each get their own entry.
			if (_entityMappingCache.ContainsKey(entityType))
			{
				entitySet = _entityMappingCache[entityType];
			}
			else
			{
				var objCntxt = ((System.Data.Entity.Infrastructure.IObjectContextAdapter)this).ObjectContext;
				// GetObjectType unwraps an EF dynamic proxy type, so a proxy resolves through the
				// name of its entity class rather than the name of the generated proxy.
				var typeName = System.Data.Entity.Core.Objects.ObjectContext.GetObjectType(entityType).Name;

				entitySet = objCntxt.MetadataWorkspace.GetItemCollection(System.Data.Entity.Core.Metadata.Edm.DataSpace.SSpace)
				.GetItems<System.Data.Entity.Core.Metadata.Edm.EntityContainer>()
				.SelectMany(c => c.BaseEntitySets.Where(e => e.Name == typeName)).FirstOrDefault();
				if (entitySet == null)
				{
					// Thrown when no storage entity set has the class's name. Nothing is cached in
					// that case, so each later call repeats the metadata search.
					throw new ArgumentException("Entity type not found in GetTableName", typeName);
				}

				_entityMappingCache.Add(entityType, entitySet);
			}

			// Schema and Table come from the storage entity set's metadata properties, and each
			// part is wrapped in square brackets.
			return $"[{entitySet.MetadataProperties["Schema"].Value}].[{entitySet.MetadataProperties["Table"].Value}]";

		}

		#endregion

		#region IDb Model

		/// <summary>
		/// Each public DbSet property is found and initialized by DbContext when the context is
		/// constructed. They are virtual, so derived classes can override them.
		/// </summary>
		public virtual DbSet<AccessGroup> AccessGroups
		{
			get;
			set;
		}

		public virtual DbSet<AccessGroupMember> AccessGroupMembers
		{
			get;
			set;
		}

		public virtual DbSet<AccessGroupUser> AccessGroupUsers
		{
			get;
			set;
		}

		public virtual DbSet<AccessGroupUserDate> AccessGroupUserDates
		{
			get;
			set;
		}

		public virtual DbSet<AccessLog> AccessLogs
		{
			get;
			set;
		}

		public virtual DbSet<Alarm> Alarms
		{
			get;
			set;
		}

		public virtual DbSet<AlarmAction> AlarmActions
		{
			get;
			set;
		}

		public virtual DbSet<AlarmActionLog> AlarmActionLogs
		{
			get;
			set;
		}

		public virtual DbSet<AlarmActionParam> AlarmActionParams
		{
			get;
			set;
		}

		public virtual DbSet<AlarmActionParamLog> AlarmActionParamLogs
		{
			get;
			set;
		}

		public virtual DbSet<AlarmLog> AlarmLogs
		{
			get;
			set;
		}

		public virtual DbSet<AlarmQueue> AlarmQueues
		{
			get;
			set;
		}

		public virtual DbSet<AlarmType> AlarmTypes
		{
			get;
			set;
		}

		public virtual DbSet<AlarmTypeLimit> AlarmTypeLimits
		{
			get;
			set;
		}

		public virtual DbSet<AutoAction> AutoActions
		{
			get;
			set;
		}

		public virtual DbSet<AutoActionParam> AutoActionParams
		{
			get;
			set;
		}

		public virtual DbSet<Calendar> Calendars
		{
			get;
			set;
		}

		public virtual DbSet<Card> Cards
		{
			get;
			set;
		}

		public virtual DbSet<CardLayout> CardLayouts
		{
			get;
			set;
		}

		public virtual DbSet<CardProfile> CardProfiles
		{
			get;
			set;
		}

		public virtual DbSet<CardProfileField> CardProfileFields
		{
			get;
			set;
		}

		public virtual DbSet<Cause> Causes
		{
			get;
			set;
		}

		public virtual DbSet<ClientConfig> ClientConfigs
		{
			get;
			set;
		}

		public virtual DbSet<ClientMachine> ClientMachines
		{
			get;
			set;
		}

		public virtual DbSet<ClientRole> ClientRoles
		{
			get;
			set;
		}

		public virtual DbSet<DatabaseServer> DatabaseServers
		{
			get;
			set;
		}
                                     
		public virtual DbSet<DayType> DayTypes
		{
			get;
			set;
		}

		public virtual DbSet<DbVersion> DbVersions
		{
			get;
			set;
		}

		public virtual DbSet<Device> Devices
		{
			get;
			set;
		}

		public virtual DbSet<DeviceFailover> DeviceFailovers
		{
			get;
			set;
		}

		/// <summary>
		/// This property and the Replication_State, Subscriber_ and Term_State sets share their
		/// entity type's exact name instead of a plural form.
		/// </summary>
		public virtual DbSet<DeviceFailover_Ping> DeviceFailover_Ping
		{
			get;
			set;
		}        

		public virtual DbSet<DeviceServer> DeviceServers
		{
			get;
			set;
		}

		public virtual DbSet<DeviceType> DeviceTypes
		{
			get;
			set;
		}

		public virtual DbSet<DeviceTypeResource> DeviceTypeResources
		{
			get;
			set;
		}

		public virtual DbSet<Event> Events
		{
			get;
			set;
		}

		public virtual DbSet<EventValueDesc> EventValueDescs
		{
			get;
			set;
		}

		public virtual DbSet<Folder> Folders
		{
			get;
			set;
		}

		public virtual DbSet<GlobalSetting> GlobalSettings
		{
			get;
			set;
		}

		public virtual DbSet<GraphicLayerType> GraphicLayerTypes
		{
			get;
			set;
		}

		public virtual DbSet<GraphicObject> GraphicObjects
		{
			get;
			set;
		}

		public virtual DbSet<GraphicObjectAction> GraphicObjectActions
		{
			get;
			set;
		}

		public virtual DbSet<GraphicObjectActionParam> GraphicObjectActionParams
		{
			get;
			set;
		}

		public virtual DbSet<GraphicView> GraphicViews
		{
			get;
			set;
		}

		public virtual DbSet<GraphicViewPropertyData> GraphicViewPropertyDatas
		{
			get;
			set;
		}

		public virtual DbSet<Icon> Icons
		{
			get;
			set;
		}

		public virtual DbSet<LogQuery> LogQueries
		{
			get;
			set;
		}

		public virtual DbSet<ManualNodeType> ManualNodeTypes
		{
			get;
			set;
		}

		public virtual DbSet<Method> Methods
		{
			get;
			set;
		}

		public virtual DbSet<MethodCall> MethodCalls
		{
			get;
			set;
		}

		public virtual DbSet<MethodCallLog> MethodCallLogs
		{
			get;
			set;
		}

		public virtual DbSet<MethodCallParam> MethodCallParams
		{
			get;
			set;
		}

		public virtual DbSet<MethodParamDesc> MethodParamDescs
		{
			get;
			set;
		}

		public virtual DbSet<Node> Nodes
		{
			get;
			set;
		}

		public virtual DbSet<NodeData> NodeDatas
		{
			get;
			set;
		}

		public virtual DbSet<NodeParam> NodeParams
		{
			get;
			set;
		}

		public virtual DbSet<NodeReference> NodeReferences
		{
			get;
			set;
		}

		public virtual DbSet<NodeRelation> NodeRelations
		{
			get;
			set;
		}

		public virtual DbSet<NodeTag> NodeTags
		{
			get;
			set;
		}

		public virtual DbSet<NodeType> NodeTypes
		{
			get;
			set;
		}

		public virtual DbSet<NodeTypeEvent> NodeTypeEvents
		{
			get;
			set;
		}

		public virtual DbSet<NodeTypeMethod> NodeTypeMethods
		{
			get;
			set;
		}

		public virtual DbSet<NodeTypeParamDesc> NodeTypeParamDescs
		{
			get;
			set;
		}

		public virtual DbSet<Note> Notes
		{
			get;
			set;
		}

		public virtual DbSet<NoteSubject> NoteSubjects
		{
			get;
			set;
		}

		public virtual DbSet<Operator> Operators
		{
			get;
			set;
		}

		public virtual DbSet<OperatorGroup> OperatorGroups
		{
			get;
			set;
		}

		public virtual DbSet<OperatorGroupMember> OperatorGroupMembers
		{
			get;
			set;
		}

		public virtual DbSet<OperatorGroupSegmentationProfile> OperatorGroupSegmentationProfiles
		{
			get;
			set;
		}

		public virtual DbSet<OperatorLog> OperatorLogs
		{
			get;
			set;
		}

		public virtual DbSet<OperatorNote> OperatorNotes
		{
			get;
			set;
		}

		public virtual DbSet<PresenceZone> PresenceZones
		{
			get;
			set;
		}

		public virtual DbSet<PresenceZoneLog> PresenceZoneLogs
		{
			get;
			set;
		}

		public virtual DbSet<PresenceZoneMember> PresenceZoneMembers
		{
			get;
			set;
		}

		public virtual DbSet<PresenceZoneUser> PresenceZoneUsers
		{
			get;
			set;
		}

		public virtual DbSet<ProfileAccess> ProfileAccesses
		{
			get;
			set;
		}

		public virtual DbSet<Replication_State> Replication_State
		{
			get;
			set;
		}

		public virtual DbSet<Report> Reports
		{
			get;
			set;
		}

		public virtual DbSet<SearchQuery> SearchQueries
		{
			get;
			set;
		}

		public virtual DbSet<SegmentationProfile> SegmentationProfiles
		{
			get;
			set;
		}

		public virtual DbSet<SelectedSegmentationProfile> SelectedSegmentationProfiles
		{
			get;
			set;
		}

		public virtual DbSet<SpecialDay> SpecialDays
		{
			get;
			set;
		}

		public virtual DbSet<Subscriber> Subscribers
		{
			get;
			set;
		}

		public virtual DbSet<Subscriber_DbSnapshot> Subscriber_DbSnapshot
		{
			get;
			set;
		}

		public virtual DbSet<Subscriber_DbState> Subscriber_DbState
		{
			get;
			set;
		}

		public virtual DbSet<Subscriber_State> Subscriber_State
		{
			get;
			set;
		}

		public virtual DbSet<Symbol> Symbols
		{
			get;
			set;
		}

		public virtual DbSet<TableSeed> TableSeeds
		{
			get;
			set;
		}

		public virtual DbSet<Tag> Tags
		{
			get;
			set;
		}

		public virtual DbSet<Term> Terms
		{
			get;
			set;
		}

		public virtual DbSet<Term_State> Term_State
		{
			get;
			set;
		}

		public virtual DbSet<TermExpression> TermExpressions
		{
			get;
			set;
		}

		public virtual DbSet<TermLock> TermLocks
		{
			get;
			set;
		}

		public virtual DbSet<TermLog> TermLogs
		{
			get;
			set;
		}

		public virtual DbSet<TermTemplate> TermTemplates
		{
			get;
			set;
		}

		public virtual DbSet<TermTemplateConfig> TermTemplateConfigs
		{
			get;
			set;
		}

		public virtual DbSet<TimeTableSegment> TimeTableSegments
		{
			get;
			set;
		}

		public virtual DbSet<User> Users
		{
			get;
			set;
		}

		public virtual DbSet<UserBitmap> UserBitmaps
		{
			get;
			set;
		}

		public virtual DbSet<UserData> UserDatas
		{
			get;
			set;
		}

		public virtual DbSet<UserDataField> UserDataFields
		{
			get;
			set;
		}

		/// <summary>
		/// Sets that are added here join the model, and soft deletes then apply to them in the same
		/// way. That requires their entity to implement IKey, and their storage entity set name
		/// must match the class name, or GetTableName throws during save.
		/// </summary>
		public virtual DbSet<TransmissionLog> TransmissionLogs
		{
			get;
			set;
		}
		
		public virtual DbSet<AlarmDetailLog> AlarmDetailLogs
		{
			get;
			set;
		}
		
		public virtual DbSet<NodePropertyDefinition> NodePropertyDefinitions
		{
			get;
			set;
		}
		
		public virtual DbSet<NodePropertyData> NodePropertyDatas
		{
			get;
			set;
		}		


		#endregion
	}
}
