/*
 * Maps a User row with identity, PIN, validity window, folder, segmentation profile and the
 * related cards, bitmaps, data values, access groups and presence zones. The constructor gives
 * every collection an empty set. The read-only helper properties derive names and filtered
 * access-group views from the loaded navigations, returning null when the source is absent.
 * Version fields have internal setters, and IsDeleted marks a user as deleted while keeping the
 * row.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Solrovia.Unison.Model.Interfaces;

#endregion

namespace Solrovia.Unison.Model.Entities
{
    [Table("User")]
    [Serializable]
    public class User : IKey, IMarkDeleted, IVersionable
    {
        #region Public Constructor

        public User()
        {
            // Every collection starts as an empty set, so a new user never exposes null
            // collections unless one is later assigned null.
            Cards = new HashSet<Card>();
            UserBitmaps = new HashSet<UserBitmap>();
            UserDatas = new HashSet<UserData>();
            InternalAccessGroups = new HashSet<AccessGroup>();
            AccessGroupUsers = new HashSet<AccessGroupUser>();
            InternalPresenceZoneUsers = new HashSet<PresenceZoneUser>();
        }

        #endregion

        #region Public Properties

        [Key, Column("pk")]
        public int Pk { get; set; }

        [Required, StringLength(512), Column("UserID")]
        public string UserId { get; set; }

        /// <summary>
        /// AllowEmptyStrings lets validation accept an empty first or last name. Null is still
        /// rejected.
        /// </summary>
        [Required(AllowEmptyStrings = true), StringLength(512)]
        public string FirstName { get; set; }

        [Required(AllowEmptyStrings = true), StringLength(512)]
        public string LastName { get; set; }

        /// <summary>
        /// The database computes the value. Writes from code are not saved, and the stored value is
        /// read back after saving.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed), StringLength(1538)]
        public string Name { get; set; }

        [Required, StringLength(32)]
        public string PinCode { get; set; }

        [Column("ValidFrom")]
        public DateTime ValidFromUtc { get; set; }

        [Column("ValidUntil")]
        public DateTime ValidUntilUtc { get; set; }

        public int AccessFlags { get; set; }

        public bool AllowAutomaticDeletion { get; set; }

        [Column("Folder_fk")]
        public int? FolderFk { get; set; }

        /// <summary>
        /// Returns null when the folder navigation is not loaded or the user has no folder.
        /// Otherwise it returns the folder's Name.
        /// </summary>
        public string FolderName => InternalFolder == null ? null : InternalFolder.Name;

        protected internal virtual Folder InternalFolder { get; set; }

        [Column("SegmentationProfile_fk")]
        public int? SegmentationProfileFk { get; set; }

        protected internal virtual SegmentationProfile SegmentationProfile { get; set; }

        public string SegmentationProfileName => SegmentationProfile == null ? null : SegmentationProfile.Name;

        protected internal virtual ICollection<AccessGroup> InternalAccessGroups { get; set; }

        /// <summary>
        /// Flattens the members of all access groups into one sequence. It is evaluated lazily on
        /// each enumeration and is null only when InternalAccessGroups is null.
        /// </summary>
        public IEnumerable<AccessGroupMember> AccessGroupMembers => InternalAccessGroups?.SelectMany(ag => ag.AccessGroupMembers);

        public virtual ICollection<AccessGroupUser> AccessGroupUsers { get; set; }

        /// <summary>
        /// Keeps links whose group is loaded, has no PrivateUserFk and is not deleted. A link with
        /// a null InternalAccessGroup is left out of both this and PersonalAccessGroupUsers.
        /// </summary>
        public IEnumerable<AccessGroupUser> NonPersonalAccessGroupUsers => AccessGroupUsers?.Where(agu => agu.InternalAccessGroup != null && !agu.InternalAccessGroup.PrivateUserFk.HasValue && !agu.IsDeleted);

        /// <summary>
        /// Mirror of the filter above. For example, a link to a group with PrivateUserFk 42 and
        /// IsDeleted false appears here. If IsDeleted is true, it appears in neither list.
        /// </summary>
        public IEnumerable<AccessGroupUser> PersonalAccessGroupUsers => AccessGroupUsers?.Where(agu => agu.InternalAccessGroup != null && agu.InternalAccessGroup.PrivateUserFk.HasValue && !agu.IsDeleted);

        public virtual ICollection<Card> Cards { get; set; }

        protected internal virtual ICollection<PresenceZoneUser> InternalPresenceZoneUsers { get; set; }

        public virtual ICollection<UserBitmap> UserBitmaps { get; set; }

        public virtual ICollection<UserData> UserDatas { get; set; }

        #endregion

        #region Defined System Fields

        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        [Timestamp, MaxLength(8), Column("sqlversion", TypeName = "timestamp")]
        public byte[] SqlVersion { get; internal set; }

        /// <summary>
        /// Unlike Version and CreateVersion, this has no Computed attribute and a public setter, so
        /// the value set in code is what gets written.
        /// </summary>
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        public bool IsDeleted { get; set; }

        #endregion
    }
}
