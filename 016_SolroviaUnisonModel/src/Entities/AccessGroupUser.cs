/*
 * Maps a user's membership in an access group with two validity windows per row, one in
 * ValidFrom/ValidUntil and one in the Manual columns, plus a set of dated AccessGroupUserDate
 * entries that belong to it. The version columns and the soft-delete flag follow the same pattern
 * as the other access entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Serializable]
    [Table("AccessGroupUser")]
    public class AccessGroupUser : IKey, IVersionable, IMarkDeleted
    {
        /// <summary>
        /// The date collection starts empty so entries can be added to a new membership at once;
        /// its setter is protected internal, so outside code adds to the set rather than replacing
        /// it.
        /// </summary>
        public AccessGroupUser()
        {
            AccessGroupUserDates = new HashSet<AccessGroupUserDate>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [Column("AccessGroup_fk")]
        public int AccessGroupFk { get; set; }

        [Column("User_fk")]
        public int UserFk { get; set; }

        [Column("ValidFrom", TypeName = "datetime2")]
        public DateTime ValidFromUtc { get; set; }

        [Column("ValidUntil", TypeName = "datetime2")]
        public DateTime ValidUntilUtc { get; set; }

        /// <summary>
        /// These columns are separate from ValidFrom/ValidUntil; both pairs are stored as
        /// datetime2, and nothing in this class keeps them in step.
        /// </summary>
        [Column("ManualValidFrom", TypeName = "datetime2")]
        public DateTime ManualValidFromUtc { get; set; }

        [Column("ManualValidUntil", TypeName = "datetime2")]
        public DateTime ManualValidUntilUtc { get; set; }

        protected internal virtual AccessGroup InternalAccessGroup { get; set; }

        /// <summary>
        /// This reads the group without a null check, so the group must be loaded or a
        /// NullReferenceException is thrown.
        /// </summary>
        public string AccessGroupName => InternalAccessGroup.Name;

        protected internal virtual User User { get; set; }
        
        public virtual ICollection<AccessGroupUserDate> AccessGroupUserDates { get; protected internal set; }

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
