using Solrovia.Unison.Abstractions.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Operator method. What can an operator do? 
    /// For example, this defines if an operator can see live video 
    /// and with how many cameras, if he can access/operate IO devices...
    /// </summary>
    [DataContract]
    public class OperatorGroupMethod : WelnetecEntity, IOperatorGroupMethod
    {
        #region - Properties -
        /// <summary>
        /// Both relations are required: NodeTypeMethod_fk and OperatorGroup_fk are plain int, never
        /// null.
        /// </summary>
        private long _createVersion;
        private bool _isDeleted;
        private int _nodeTypeMethod_fk;
        private int _operatorGroup_fk;
        private int _pk;
        private long _version;
        private NodeTypeMethod _nodeTypeMethodRef;
        /// <summary>
        /// Each reference field mirrors its key field. The helpers take both, so neither should be
        /// assigned directly.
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
            // Private setter: only Refresh writes it. The name string must match the property name
            // for change tracking.
            private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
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
            // Private setter: callers cannot remove a permission this way. Only Refresh copies the
            // flag.
            private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
        }
        /// <summary>
        /// Foreign key to NodeTypeMethod table. 
        /// </summary>
        [DataMember]
        public int NodeTypeMethod_fk
        {
            // Read through the helper together with _nodeTypeMethodRef, so the key and the loaded
            // NodeTypeMethod resolve as a pair.
            get { return GetForeignKey<NodeTypeMethod>(ref _nodeTypeMethod_fk, _nodeTypeMethodRef); }
            set { SetForeignKey<NodeTypeMethod>(ref _nodeTypeMethod_fk, value, ref _nodeTypeMethodRef, "NodeTypeMethod_fk"); }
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
            // Private setter. EntityId assigns through here so the "Pk" change is tracked.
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
            // Reads the field directly but writes through Pk, so writes still go through
            // SetProperty.
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Foreign key to NodeTypeMethod table. 
        /// </summary>
        public NodeTypeMethod NodeTypeMethod
        {
            get { return GetReference<NodeTypeMethod>(ref _nodeTypeMethodRef, _nodeTypeMethod_fk); }
            set { SetReference<NodeTypeMethod>(ref _nodeTypeMethodRef, value, ref _nodeTypeMethod_fk, "NodeTypeMethod"); }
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
            // The casts throw if either entity is not an OperatorGroupMethod.
            OperatorGroupMethod original = (OperatorGroupMethod)originalEntity;
            OperatorGroupMethod freshDbEntity = (OperatorGroupMethod)freshEntity;

            // A property is copied from freshDbEntity only when NeoCompare.Compare on this and
            // original returns true. CreateVersion, Pk and Version are checked even in auto-sync
            // mode.
            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
                this.CreateVersion = freshDbEntity.CreateVersion;
            // With bAutoSyncOnly true, IsDeleted and both foreign keys keep their current values.
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
                this.IsDeleted = freshDbEntity.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.NodeTypeMethod_fk, original.NodeTypeMethod_fk))
                this.NodeTypeMethod_fk = freshDbEntity.NodeTypeMethod_fk;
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
