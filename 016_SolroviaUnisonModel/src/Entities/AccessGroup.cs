/*
 * Maps an access group row for the data layer: its name and description, an optional folder,
 * segmentation profile and private user, the database-managed version columns and a soft-delete
 * flag. It also holds the member and user collections that point back at it. AccessGroupMember
 * reads PrivateUserFk to tell personal access apart, and the read-only name properties return null
 * while the related entity is not loaded.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Table("AccessGroup")]
    public class AccessGroup : IKey, IVersionable, IMarkDeleted
    {
        /// <summary>
        /// Both collections start empty and Description starts as an empty string, so a new group
        /// can be filled and saved without null checks. The empty description still passes its
        /// Required rule because AllowEmptyStrings is set.
        /// </summary>
        public AccessGroup()
        {
            AccessGroupMembers = new HashSet<AccessGroupMember>();
            InternalAccessGroupUsers = new HashSet<AccessGroupUser>();
            Description = string.Empty;
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        [Required(AllowEmptyStrings = true)]
        public string Description { get; set; }

        /// <summary>
        /// Internal only; a non-null value marks the group as a user's private group, which
        /// AccessGroupMember.IsPersonalAccess tests.
        /// </summary>
        [Column("PrivateUser_fk")]
        internal int? PrivateUserFk { get; set; }

        protected internal virtual User InternalPrivateUser { get; set; }

        [Column("Folder_fk")]
        public int? FolderFk { get; set; }

        public string FolderName => InternalFolder == null ? null : InternalFolder.Name;
        protected internal virtual Folder InternalFolder { get; set; }

        [Column("SegmentationProfile_fk")]
        public int? SegmentationProfileFk { get; set; }

        protected internal virtual SegmentationProfile SegmentationProfile { get; set; }
        public string SegmentationProfileName => SegmentationProfile == null ? null : SegmentationProfile.Name;

        /// <summary>
        /// The database fills computed columns and they are read back after a save; the internal
        /// setters keep callers outside the assembly from assigning them.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// Timestamp makes this row version the concurrency token, so an update fails, rather than
        /// overwrites, when the stored value changed after the row was read.
        /// </summary>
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

        //Navigated from child reference
        public virtual ICollection<AccessGroupMember> AccessGroupMembers { get; set; }

        //Navigated from child reference
        public virtual ICollection<AccessGroupUser> InternalAccessGroupUsers { get; set; }
    }
}
