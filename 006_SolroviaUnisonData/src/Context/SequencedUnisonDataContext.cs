/*
 * Gives new rows primary keys taken from per-entity SQL Server sequences before Entity Framework 6
 * writes them, instead of letting the database generate the key on insert. Both SaveChanges
 * overrides walk the change tracker first, draw one sequence value for each added entity that
 * implements IKey, and store it in that entity's Pk; only then do they hand over to the base save.
 * OnModelCreating supports this by marking Pk on the listed entity types as not
 * database-generated, so the values set in code are sent in the INSERT. The order matters: keys
 * must be filled before the base save builds its commands.
 */
using Solrovia.Unison.Data.Context;
using Solrovia.Unison.Model.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace Solrovia.Unison.Data.Context
{
    /// <summary>
    /// Internal, so only code in this assembly can create it; all query and mapping behaviour other
    /// than key assignment and the Pk setting comes from UnisonDataContext.
    /// </summary>
    internal class SequencedUnisonDataContext : UnisonDataContext
    {       
        /// <summary>
        /// Passes the connection string unchanged to the base context; no extra setup is needed,
        /// because key assignment happens at save time.
        /// </summary>
        public SequencedUnisonDataContext(string connectionString) : base(connectionString) { }

        /// <summary>
        /// Both arguments go unchanged to the base context, which decides what ownership of the
        /// connection means. The sequence queries run through this context's Database, so they use
        /// this same connection.
        /// </summary>
        public SequencedUnisonDataContext(DbConnection conn, bool contextOwnsConnection) : base(conn, contextOwnsConnection) { }

        /// <summary>
        /// Keys are drawn first, so the INSERTs carry them. If a sequence query throws, the
        /// exception leaves before base.SaveChanges runs and nothing is written.
        /// </summary>
        public override int SaveChanges()
        {
            PrepareEntityKeys();
            return base.SaveChanges();
        }

        /// <summary>
        /// Same key step as the parameterless overload, then the base overload that takes the flag.
        /// Both overrides are kept so keys are assigned whichever one a caller uses.
        /// </summary>
        public override int SaveChanges(bool logExceptions)
        {
            PrepareEntityKeys();
            return base.SaveChanges(logExceptions);
        }

        /// <summary>
        /// Looks only at entries in the Added state; modified, unchanged and deleted rows keep the
        /// keys they already have. Any Pk already set on an added IKey entity is overwritten
        /// without a check.
        /// </summary>
        private void PrepareEntityKeys()
        {
            // The query is deferred and is evaluated by the foreach below, once per save call.
            var entities = ChangeTracker.Entries().Where(e => e.State == EntityState.Added);
            foreach (var ent in entities)
            {
                // Added entities that don't implement IKey are skipped and get no sequence value;
                // their key has to be supplied some other way.
                if (!(ent.Entity is Model.Interfaces.IKey key))
                    continue;

                // GetObjectType turns an EF dynamic proxy type back into the mapped entity type,
                // so a proxied Card still yields "Card" and not the proxy's generated class name.
                // A type that is not a proxy is returned as is.
                string entityName = ObjectContext.GetObjectType(ent.Entity.GetType()).Name;

                // One database round trip per added entity; for a Card this runs SELECT NEXT value
                // FOR [Seq_Card_PK] and First takes the single row returned. A sequence with that
                // exact name must exist for each IKey entity type, or the query throws and the
                // save stops. SQL Server does not give back a sequence value when a later step
                // fails, so keys may have gaps.
                key.Pk = Database.SqlQuery<int>($"SELECT NEXT value FOR [Seq_{entityName}_PK]").First();
            }
        }

        /// <summary>
        /// The base configuration runs first, then each line below changes only the Pk generation
        /// option for one entity type. With DatabaseGeneratedOption.None, EF includes the Pk value
        /// in the INSERT and does not expect the database to create it, which is what lets the
        /// sequence values from PrepareEntityKeys be stored.
        /// </summary>
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            // Every entity that gets its key from PrepareEntityKeys needs a line here as well as a
            // matching Seq_<TypeName>_PK sequence in the database. Without the line, EF may treat
            // the key as generated by the database, and the value set in code would not be the one
            // stored.
            modelBuilder.Entity<AccessGroup>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AccessGroupMember>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AccessGroupUser>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AccessGroupUserDate>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AccessLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Alarm>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AlarmAction>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AlarmActionLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AlarmActionParam>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AlarmActionParamLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AlarmLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AlarmQueue>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AlarmType>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AlarmTypeLimit>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AutoAction>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AutoActionParam>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Calendar>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Card>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<CardLayout>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<CardProfile>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<CardProfileField>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Cause>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<ClientConfig>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<ClientMachine>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<ClientRole>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<DatabaseServer>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<DayType>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<DbVersion>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Device>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<DeviceFailover>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // The sequence name is built from the class name exactly as written, underscore
            // included, so this type reads from Seq_DeviceFailover_Ping_PK.
            modelBuilder.Entity<DeviceFailover_Ping>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<DeviceServer>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<DeviceType>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<DeviceTypeResource>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Event>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<EventValueDesc>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Folder>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<GlobalSetting>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<GraphicLayerType>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<GraphicObject>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<GraphicObjectAction>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<GraphicObjectActionParam>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<GraphicView>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<GraphicViewPropertyData>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Icon>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<LogQuery>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<ManualNodeType>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Method>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<MethodCall>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<MethodCallLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<MethodCallParam>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<MethodParamDesc>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Node>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodeData>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodeParam>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodeReference>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodeRelation>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodeTag>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodeType>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodeTypeEvent>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodeTypeMethod>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodeTypeParamDesc>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Note>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NoteSubject>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Operator>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<OperatorGroup>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<OperatorGroupMember>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<OperatorGroupSegmentationProfile>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<OperatorLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<OperatorNote>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<PresenceZone>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<PresenceZoneLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<PresenceZoneMember>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<PresenceZoneUser>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<ProfileAccess>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Report>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<SearchQuery>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<SegmentationProfile>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<SelectedSegmentationProfile>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<SpecialDay>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Subscriber>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // As with the other underscored names, the sequence here is
            // Seq_Subscriber_DbSnapshot_PK, and the line below matches Seq_Subscriber_DbState_PK.
            modelBuilder.Entity<Subscriber_DbSnapshot>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Subscriber_DbState>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Symbol>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<TableSeed>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Tag>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<Term>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // Term_State reads from Seq_Term_State_PK, a separate sequence from Term's
            // Seq_Term_PK, so the two tables number their rows independently.
            modelBuilder.Entity<Term_State>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<TermExpression>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<TermLock>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<TermLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<TermTemplate>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<TermTemplateConfig>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<TimeTableSegment>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<User>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<UserBitmap>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<UserData>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<UserDataField>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // The list is not kept in alphabetical order from here on. Order doesn't matter,
            // because each call sets one property on one entity type independently of the others.
            modelBuilder.Entity<TransmissionLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<AlarmDetailLog>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelBuilder.Entity<NodePropertyDefinition>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // When adding an entity at the end of this list, give it the same setting and make
            // sure its class implements IKey, or PrepareEntityKeys will skip it.
            modelBuilder.Entity<NodePropertyData>().Property(p => p.Pk).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
