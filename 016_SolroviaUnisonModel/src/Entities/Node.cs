/*
 * Defines the Entity Framework entity for the Node table, a tree of nodes in which each node
 * points to an optional parent and holds its children in ChildNodes. Each Node references a Device
 * and a NodeType, and can also reference a graphic view, a folder and a segmentation profile. It
 * carries name, label, flags and the database-computed FullName and TreePath. FolderName and
 * SegmentationProfileName expose the names of the linked rows. Most related collections are
 * protected internal, and JsonIgnore keeps Device, NodeDatas and TemplateRootNodeTreePath out of
 * Newtonsoft JSON output.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Table("Node")]
    public class Node : IKey, IVersionable, IMarkDeleted, IAreaOfResponsibilityObject
    {
        /// <summary>
        /// TemplateRootNodeTreePath is neither stored nor written to JSON; it holds only what code
        /// sets in memory and starts non-null.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public string TemplateRootNodeTreePath { get; set; } = string.Empty;

        /// <summary>
        /// Every collection, including the self-referencing ChildNodes, starts as an empty HashSet,
        /// so nodes and related rows can be attached to a new Node before it is saved.
        /// </summary>
        public Node()
        {
            this.InternalAccessNodes = new System.Collections.Generic.HashSet<AccessGroupMember>();
            this.InternalAccessScheduleNodeIn = new System.Collections.Generic.HashSet<AccessGroupMember>();
            this.InternalAccessScheduleNodeOut = new System.Collections.Generic.HashSet<AccessGroupMember>();
            this.AccessGroupUserDates = new System.Collections.Generic.HashSet<AccessGroupUserDate>();
            this.AlarmActions = new System.Collections.Generic.HashSet<AlarmAction>();
            this.AlarmQueues = new System.Collections.Generic.HashSet<AlarmQueue>();
            this.AutoActions = new System.Collections.Generic.HashSet<AutoAction>();
            // TriggerNode is a second collection of AutoAction rows, separate from AutoActions
            // above.
            this.TriggerNode = new System.Collections.Generic.HashSet<AutoAction>();
            this.ClientMachines = new System.Collections.Generic.HashSet<ClientMachine>();
            this.DatabaseServers = new System.Collections.Generic.HashSet<DatabaseServer>();
            this.DeviceServers = new System.Collections.Generic.HashSet<DeviceServer>();
            this.GraphicObjects = new System.Collections.Generic.HashSet<GraphicObject>();
            this.GraphicObjectActions = new System.Collections.Generic.HashSet<GraphicObjectAction>();
            this.MethodCalls = new System.Collections.Generic.HashSet<MethodCall>();
            this.ChildNodes = new System.Collections.Generic.HashSet<Node>();
            this.NodeDatas = new System.Collections.Generic.HashSet<NodeData>();
            this.NodeParams = new System.Collections.Generic.HashSet<NodeParam>();
            this.NodePropertyDatas = new System.Collections.Generic.HashSet<NodePropertyData>();
            this.NodeReferences = new System.Collections.Generic.HashSet<NodeReference>();
            // OwnerNodes and TargetNodes are two separate collections of NodeRelation rows, one
            // for each end of a relation between nodes.
            this.OwnerNodes = new System.Collections.Generic.HashSet<NodeRelation>();
            this.TargetNodes = new System.Collections.Generic.HashSet<NodeRelation>();
            this.NodeTags = new System.Collections.Generic.HashSet<NodeTag>();
            this.NoteSubjects = new System.Collections.Generic.HashSet<NoteSubject>();
            this.OperatorGroups = new System.Collections.Generic.HashSet<OperatorGroup>();
            this.PresenceZones = new System.Collections.Generic.HashSet<PresenceZone>();
            this.PresenceZoneMembers = new System.Collections.Generic.HashSet<PresenceZoneMember>();
            this.Subscribers = new System.Collections.Generic.HashSet<Subscriber>();
            this.Terms = new System.Collections.Generic.HashSet<Term>();
            this.TermState = new System.Collections.Generic.HashSet<Term_State>();
            this.TermExpressions = new System.Collections.Generic.HashSet<TermExpression>();
            this.TermLocks = new System.Collections.Generic.HashSet<TermLock>();
            this.TimeTableSegments = new System.Collections.Generic.HashSet<TimeTableSegment>();
        }
    
        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [Column("Device_fk")]
        public int DeviceFk { get; set; }
        /// <summary>
        /// JsonIgnore drops Device from JSON, so serializing a Node does not pull in the whole
        /// device graph.
        /// </summary>
        [JsonIgnore]
        public virtual Device Device { get; set; }

        /// <summary>
        /// A null ParentFk marks a node with no parent, such as a tree root, and its ParentNode
        /// stays null.
        /// </summary>
        [Column("Parent_fk")]
        public int? ParentFk { get; set; }
        public virtual Node ParentNode { get; set; }

        [Column("NodeType_fk")]
        public int NodeTypeFk { get; set; }
        public virtual NodeType NodeType { get; set; }

        [Column("GraphicView_fk")]
        public int? GraphicViewFk { get; set; }
        /// <summary>
        /// GraphicView is protected internal, so it is reachable only inside this assembly and from
        /// derived types, and Newtonsoft skips non-public properties by default.
        /// </summary>
        protected internal virtual GraphicView GraphicView { get; set; }
        
        [Required]
        [StringLength(512)]
        public string Name { get; set; }
        
        [Required(AllowEmptyStrings = true)]
        public string Description { get; set; }
        
        [Required(AllowEmptyStrings = true)]
        [StringLength(512)]
        public string Label { get; set; }

        /// <summary>
        /// FullName and TreePath are computed by the database and read back after saving; values
        /// set in code are not written.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [Required(AllowEmptyStrings = true)]
        [StringLength(1027)]
        public string FullName { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        [Required(AllowEmptyStrings = true)]
        [StringLength(128)]
        public string TreePath { get; set; }
        public int NodeFlags { get; set; }
        public bool Init { get; set; }
        public bool Enabled { get; set; }
        public int MethodCallCauseMode { get; set; }
        
        [Required(AllowEmptyStrings = true)]
        [StringLength(255)]
        public string DesignerGroup { get; set; }

        [Column("Folder_fk")]
        public int? FolderFk { get; set; }
        /// <summary>
        /// Because it has only a getter, EF does not map FolderName as a column. It returns null
        /// when InternalFolder is not loaded or FolderFk is null, otherwise the folder's Name; for
        /// a folder named "Pumps" it returns "Pumps".
        /// </summary>
        public string FolderName
        {
            get
            {
                if (this.InternalFolder == null)
                    return null;
                
                return this.InternalFolder.Name;
            }
        }

        protected internal virtual Folder InternalFolder { get; set; }

        [Column("SegmentationProfile_fk")]
        public int? SegmentationProfileFk { get; set; }
        public virtual SegmentationProfile SegmentationProfile { get; set; }

        /// <summary>
        /// SegmentationProfileName follows the same pattern: null without a loaded profile,
        /// otherwise the profile's Name, and with no setter it is not a mapped column.
        /// </summary>
        public string SegmentationProfileName
        {
            get
            {
                if (this.SegmentationProfile == null)
                    return null;
                
                return this.SegmentationProfile.Name;
            }
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// The rowversion token makes a save fail with a concurrency exception if the node row
        /// changed after it was read.
        /// </summary>
        [Column("sqlversion", TypeName="timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public System.DateTime ChangeDate { get; internal set; }
        public long ChangeFlags { get; internal set; }
        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        protected internal virtual System.Collections.Generic.ICollection<AccessGroupMember> InternalAccessNodes { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<AccessGroupMember> InternalAccessScheduleNodeIn { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<AccessGroupMember> InternalAccessScheduleNodeOut { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<AccessGroupUserDate> AccessGroupUserDates { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<AlarmAction> AlarmActions { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<AlarmQueue> AlarmQueues { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<AutoAction> AutoActions { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<AutoAction> TriggerNode { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<ClientMachine> ClientMachines { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<DatabaseServer> DatabaseServers { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<DeviceServer> DeviceServers { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<GraphicObject> GraphicObjects { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<GraphicObjectAction> GraphicObjectActions { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<MethodCall> MethodCalls { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<Node> ChildNodes { get; set; }
        /// <summary>
        /// NodeDatas is public for callers, but JsonIgnore keeps it out of serialized output,
        /// unlike NodePropertyDatas below.
        /// </summary>
        [JsonIgnore]
        public virtual System.Collections.Generic.ICollection<NodeData> NodeDatas { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<NodeParam> NodeParams { get; set; }
        public virtual System.Collections.Generic.ICollection<NodePropertyData> NodePropertyDatas { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<NodeReference> NodeReferences { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<NodeRelation> OwnerNodes { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<NodeRelation> TargetNodes { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<NodeTag> NodeTags { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<NoteSubject> NoteSubjects { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<OperatorGroup> OperatorGroups { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<PresenceZone> PresenceZones { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<PresenceZoneMember> PresenceZoneMembers { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<Subscriber> Subscribers { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<Term> Terms { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<Term_State> TermState { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<TermExpression> TermExpressions { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<TermLock> TermLocks { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<TimeTableSegment> TimeTableSegments { get; set; }
    }
}
