/*
 * Maps one access right of a group: the node it opens, an optional in and out schedule node, and a
 * validity window stored as datetime2 columns, along with the shared version columns and a
 * soft-delete flag. The name and path properties read through the loaded navigation entities, and
 * IsPersonalAccess reports whether the owning group has a private user set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Serializable]
    [Table("AccessGroupMember")]
    public class AccessGroupMember : IKey, IVersionable, IMarkDeleted
    {
        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        /// <summary>
        /// The database column is named ValidFrom, and datetime2 keeps the full .NET DateTime
        /// range, so values below the legacy datetime minimum are stored as given.
        /// </summary>
        [Column("ValidFrom", TypeName = "datetime2")]
        public DateTime ValidFromUtc { get; set; }

        [Column("ValidUntil", TypeName = "datetime2")]
        public DateTime ValidUntilUtc { get; set; }

        [Column("AccessGroup_fk")]
        public int AccessGroupFk { get; set; }

        protected internal virtual AccessGroup InternalAccessGroup { get; set; }
        /// <summary>
        /// This reads the group without a null check, so the group must be loaded first or a
        /// NullReferenceException follows; IsPersonalAccess below returns false instead when the
        /// group is missing.
        /// </summary>
        public string AccessGroupName => InternalAccessGroup.Name;
        public bool IsPersonalAccess => InternalAccessGroup != null && InternalAccessGroup.PrivateUserFk != null;

        /// <summary>
        /// The property is named for the access node while the column keeps the DoorEnv_fk name;
        /// AccessNodeName and TreePath below both come from this node.
        /// </summary>
        [Column("DoorEnv_fk")]
        public int AccessNodeFk { get; set; }

        protected internal virtual Node InternalAccessNode { get; set; }
        public string AccessNodeName => InternalAccessNode == null ? null : InternalAccessNode.Name;
        public string TreePath => InternalAccessNode == null ? null : InternalAccessNode.TreePath;

        /// <summary>
        /// This key is nullable, as is TimeTableOutFk below: a member may have no in schedule, no
        /// out schedule or neither, and the matching name properties then return null.
        /// </summary>
        [Column("TimeTableIn_fk")]
        public int? TimeTableInFk { get; set; }

        protected internal virtual Node InternalAccessScheduleNodeIn { get; set; }
        public string AccessScheduleNodeInName => InternalAccessScheduleNodeIn == null ? null : InternalAccessScheduleNodeIn.Name;

        [Column("TimeTableOut_fk")]
        public int? TimeTableOutFk { get; set; }

        protected internal virtual Node InternalAccessScheduleNodeOut { get; set; }
        public string AccessScheduleNodeOutName => InternalAccessScheduleNodeOut == null ? null : InternalAccessScheduleNodeOut.Name;
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        [Column("sqlversion", TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public System.DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }
        
        public bool IsDeleted { get; set; }
    }
}
