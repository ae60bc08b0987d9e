using Solrovia.Unison.Abstractions.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// A member of this group. This can be a full operator (user) 
    /// or a computer that is currently running APACOM client.
    /// </summary>
    [DataContract]
    public class OperatorGroupMember : WelnetecEntity, IOperatorGroupMember
    {
        #region - Properties -
        private long _createVersion;
        /// <summary>
        /// Nullable: a member need not be tied to a HostMachine. Operator_fk is a plain int and so
        /// always holds a value.
        /// </summary>
        private int? _hostMachine_fk;
        private bool _isDeleted;
        private int _operator_fk;
        private int _operatorGroup_fk;
        private int _pk;
        private long _version;
        private HostMachine _hostMachineRef;
        private Operator _operatorRef;
        /// <summary>
        /// Each foreign-key field is paired with a reference field. The helpers take both so the
        /// key and the loaded entity never disagree.
        /// </summary>
        private OperatorGroup _operatorGroupRef;
        /// <summary>
        /// Specifies the version from which this entity was created. It does not 
        /// change once the entity is created. The value is set server-side when Create is called.
        /// </summary>
        [DataMember]
        public long CreateVersion
        {
            get
            {
                return _createVersion;
            }
            // Private setter: written only by Refresh. The name string must match the property
            // name for change tracking.
            private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
        }
        /// <summary>
        /// Foreign key to HostMachine table.
        /// </summary>
        [DataMember]
        public int? HostMachine_fk
        {
            // The key is read through the helper with _hostMachineRef, so a loaded HostMachine and
            // its key resolve together.
            get { return GetForeignKey<HostMachine>(ref _hostMachine_fk, _hostMachineRef); }
            set { SetForeignKey<HostMachine>(ref _hostMachine_fk, value, ref _hostMachineRef, "HostMachine_fk"); }
        }
        /// <summary>
        /// Indicates whether or not this configuration has been deleted.
        /// </summary>
        [DataMember]
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            // Private setter: only Refresh changes this, from the fresh copy.
            private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
        }
        /// <summary>
        /// Foreign key to Operator table. 
        /// </summary>
        [DataMember]
        public int Operator_fk
        {
            get { return GetForeignKey<Operator>(ref _operator_fk, _operatorRef); }
            // Changing the key through the helper also updates _operatorRef, so the Operator
            // property does not return an entity for the old key.
            set { SetForeignKey<Operator>(ref _operator_fk, value, ref _operatorRef, "Operator_fk"); }
        }
        /// <summary>
        /// Foreign key to Operator group that current group has/is configured on.
        /// This links together clientConfigPC, clientConfigOperator and clientConfigDefaults
        /// for the relevant group. The operator group must be configured prior to performing this mapping.
        /// </summary>
        [DataMember]
        public int OperatorGroup_fk
        {
            get { return GetForeignKey<OperatorGroup>(ref _operatorGroup_fk, _operatorGroupRef); }
            set { SetForeignKey<OperatorGroup>(ref _operatorGroup_fk, value, ref _operatorGroupRef, "OperatorGroup_fk"); }
        }
        /// <summary>
        /// Primary key. Auto-incremented in database.
        /// </summary>
        [DataMember]
        public int Pk
        {
            get
            {
                return _pk;
            }
            // Private setter. EntityId writes through here so the "Pk" change is tracked.
            private set { SetProperty(ref _pk, value, "Pk"); }
        }
        /// <summary>
        /// The database version from when the entity was last changed.
        /// </summary>
        [DataMember]
        public long Version
        {
            get
            {
                return _version;
            }
            private set { SetProperty(ref _version, value, "Version"); }
        }
        /// <summary>
        /// Fast access to primary key
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1033")]
        [IgnoreDataMember]
        protected override int EntityId
        {
            // Reads the field directly but writes through Pk, so writes go through SetProperty.
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Related entities for specified object.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<ClientConfig> ClientConfigs
        {
            // ClientConfig rows whose OperatorGroupMember_fk points at this member. No field backs
            // this, so it is requested from GetCollection on each read.
            get { return GetCollection<ClientConfig>(o => o.OperatorGroupMember_fk); }
        }
        /// <summary>
        /// Foreign key to HostMachine table.
        /// </summary>
        public HostMachine HostMachine
        {
            // HostMachine_fk is nullable, so this reference can be absent.
            get { return GetReference<HostMachine>(ref _hostMachineRef, _hostMachine_fk); }
            set { SetReference<HostMachine>(ref _hostMachineRef, value, ref _hostMachine_fk, "HostMachine"); }
        }
        /// <summary>
        /// Foreign key to Operator table. 
        /// </summary>
        public Operator Operator
        {
            get { return GetReference<Operator>(ref _operatorRef, _operator_fk); }
            set { SetReference<Operator>(ref _operatorRef, value, ref _operator_fk, "Operator"); }
        }
        /// <summary>
        /// Foreign key to Operator group that current group has/is configured on.
        /// This links together clientConfigPC, clientConfigOperator and clientConfigDefaults
        /// for the relevant group. The operator group must be configured prior to performing this mapping.
        /// </summary>
        public OperatorGroup OperatorGroup
        {
            get { return GetReference<OperatorGroup>(ref _operatorGroupRef, _operatorGroup_fk); }
            set { SetReference<OperatorGroup>(ref _operatorGroupRef, value, ref _operatorGroup_fk, "OperatorGroup"); }
        }

        #endregion - Properties -

        #region - Methods -
        /// <summary>
        /// Refreshes this instance from another entity (freshEntity). 
        /// The freshEntity is the latest version of the original entity (originalEntity)
        /// with changes made to any properties that conflicted with changes made to this instance. 
        /// This instance would be automatically updated with all the applicable changes contained 
        /// in the latest version of the entity. 
        /// This means Version, CreateVersion and base properties such as ObjectVersion.
        /// </summary>
        /// <param name="originalEntity">this</param>
        /// <param name="freshEntity">Differences (if any) found between versions of the entity</param>
        /// <param name="bAutoSyncOnly">Refresh only values used in auto sync process</param>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // The casts throw if either entity is not an OperatorGroupMember.
            OperatorGroupMember original = (OperatorGroupMember)originalEntity;
            OperatorGroupMember freshDbEntity = (OperatorGroupMember)freshEntity;

            // A value is copied from freshDbEntity only when NeoCompare.Compare on this and
            // original returns true. CreateVersion, Pk and Version are checked regardless of
            // bAutoSyncOnly.
            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
                this.CreateVersion = freshDbEntity.CreateVersion;
            // When bAutoSyncOnly is true, the three foreign keys and IsDeleted are left unchanged.
            if (!bAutoSyncOnly && NeoCompare.Compare(this.HostMachine_fk, original.HostMachine_fk))
                this.HostMachine_fk = freshDbEntity.HostMachine_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
                this.IsDeleted = freshDbEntity.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Operator_fk, original.Operator_fk))
                this.Operator_fk = freshDbEntity.Operator_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.OperatorGroup_fk, original.OperatorGroup_fk))
                this.OperatorGroup_fk = freshDbEntity.OperatorGroup_fk;
            if (NeoCompare.Compare(this.Pk, original.Pk))
                this.Pk = freshDbEntity.Pk;
            if (NeoCompare.Compare(this.Version, original.Version))
                this.Version = freshDbEntity.Version;
        }
        #endregion - Methods -
    }
}
