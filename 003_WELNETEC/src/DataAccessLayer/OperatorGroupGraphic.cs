using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Each entry in this table represents one elemnt in operator graphic at MAP.
    /// For exanple, it can be micro graphics (device, element on the graphic).
    /// These graphics (elements) can be different for each operator group.
    /// </summary>
    [DataContract]
    public class OperatorGroupGraphic : WelnetecEntity, IOperatorGroupGraphic
    {
        #region - Properties -
        /// <summary>
        /// Each foreign-key field is paired with a reference field below it. Both are always passed
        /// together to the key and reference helpers.
        /// </summary>
        private long _createVersion;
        private int _graphicView_fk;
        private bool _isDeleted;
        /// <summary>
        /// Nullable: an element may have no Node. GraphicView and OperatorGroup keys are plain int
        /// and so always hold a value.
        /// </summary>
        private int? _node_fk;
        private int _operatorGroup_fk;
        private int _pk;
        /// <summary>
        /// Nullable, so an element can have no priority. Per the summary, a higher number draws on
        /// top of a lower one within the same graphic view.
        /// </summary>
        private int? _priority;
        private long _version;
        private GraphicView _graphicViewRef;
        private Node _nodeRef;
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
            // Private setter: written only by Refresh, from the fresh copy. The name string must
            // match the property name for change tracking.
            private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
        }
        /// <summary>
        /// Foreign key to GraphicView table.
        /// </summary>
        [DataMember]
        public int GraphicView_fk
        {
            // The key is read through the helper together with _graphicViewRef, so the key and the
            // loaded GraphicView stay in step.
            get { return GetForeignKey<GraphicView>(ref _graphicView_fk, _graphicViewRef); }
            set { SetForeignKey<GraphicView>(ref _graphicView_fk, value, ref _graphicViewRef, "GraphicView_fk"); }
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
            // Private setter: callers cannot delete an element this way. Only Refresh copies the
            // flag from the fresh copy.
            private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
        }
        /// <summary>
        /// Foreign key to Node table.
        /// </summary>
        [DataMember]
        public int? Node_fk
        {
            get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
            set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
        }
        /// <summary>
        /// Foreign key to Operator group that is configured. 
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
            // Private setter. EntityId's setter assigns through here so the "Pk" change is
            // tracked.
            private set { SetProperty(ref _pk, value, "Pk"); }
        }
        /// <summary>
        /// Priority - within graphic view - for this element/micro graphics.
        /// Higher number has higher priority and must be on top of microgroup with lower priority.
        /// </summary>
        [DataMember]
        public int? Priority
        {
            get
            {
                return _priority;
            }
            // Public setter with no range check. Any int or null is accepted and stored as is.
            set { SetProperty(ref _priority, value, "Priority"); }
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
        /// Foreign key to GraphicView table.
        /// </summary>
        public GraphicView GraphicView
        {
            get { return GetReference<GraphicView>(ref _graphicViewRef, _graphicView_fk); }
            set { SetReference<GraphicView>(ref _graphicViewRef, value, ref _graphicView_fk, "GraphicView"); }
        }
        /// <summary>
        /// Foreign key to Node table.
        /// </summary>
        public Node Node
        {
            // Node_fk is nullable, so this reference can be absent.
            get { return GetReference<Node>(ref _nodeRef, _node_fk); }
            set { SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
        }
        /// <summary>
        /// Foreign key to Operator group that is configured. 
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
            // The casts throw if either entity is not an OperatorGroupGraphic.
            OperatorGroupGraphic original = (OperatorGroupGraphic)originalEntity;
            OperatorGroupGraphic freshDbEntity = (OperatorGroupGraphic)freshEntity;

            // A property is copied from freshDbEntity only when NeoCompare.Compare on this and
            // original returns true. CreateVersion, Pk and Version ignore bAutoSyncOnly.
            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
                this.CreateVersion = freshDbEntity.CreateVersion;
            // With bAutoSyncOnly true, the foreign keys, IsDeleted and Priority keep their current
            // values. Only the version fields and Pk can change.
            if (!bAutoSyncOnly && NeoCompare.Compare(this.GraphicView_fk, original.GraphicView_fk))
                this.GraphicView_fk = freshDbEntity.GraphicView_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
                this.IsDeleted = freshDbEntity.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Node_fk, original.Node_fk))
                this.Node_fk = freshDbEntity.Node_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.OperatorGroup_fk, original.OperatorGroup_fk))
                this.OperatorGroup_fk = freshDbEntity.OperatorGroup_fk;
            if (NeoCompare.Compare(this.Pk, original.Pk))
                this.Pk = freshDbEntity.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Priority, original.Priority))
                this.Priority = freshDbEntity.Priority;
            if (NeoCompare.Compare(this.Version, original.Version))
                this.Version = freshDbEntity.Version;
        }
        #endregion - Methods -
    }
}
