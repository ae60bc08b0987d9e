/*
 * Maps one dated entry under an access group user: a required owner string of up to 512
 * characters, a validity window and an optional owner node, plus the usual version columns.
 * AccessGroupUserFk chooses its parent row, and AccessGroupUser.AccessGroupUserDates is the
 * collection that holds these entries.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Serializable]
    [Table("AccessGroupUserDate")]
    public class AccessGroupUserDate : IKey, IVersionable
    {
        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [Required]
        [StringLength(512)]
        public string OwnerData { get; set; }

        /// <summary>
        /// Unlike the parent's validity columns, these two carry no datetime2 type, so their column
        /// type is left to the mapping conventions.
        /// </summary>
        public DateTime ValidFrom { get; set; }

        public DateTime ValidUntil { get; set; }

        [Column("AccessGroupUser_fk")]
        public int AccessGroupUserFk { get; set; }

        protected internal virtual AccessGroupUser AccessGroupUser { get; set; }

        [Column("OwnerNode_fk")]
        public int? OwnerNodeFk { get; set; }

        protected internal virtual Node OwnerNode { get; set; }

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
