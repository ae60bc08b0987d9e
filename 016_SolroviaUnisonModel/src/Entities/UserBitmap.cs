/*
 * Maps the photo and signature images of one user, linked through User_fk. Both images are
 * nullable byte arrays. IsDeleted marks the row deleted, and the version fields are computed by
 * the database, with setters limited to this assembly.
 */
#region Using

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

#endregion

namespace Solrovia.Unison.Model.Entities
{
    [Table("UserBitmap")]
    [Serializable]
    public class UserBitmap : IKey, IVersionable, IMarkDeleted
    {
        #region Public Properties

        [Key, Column("pk")]
        public int Pk { get; set; }

        [Column("User_fk")]
        public int UserFk { get; set; }

        /// <summary>
        /// Protected internal navigation back to the owning user. Code outside this assembly
        /// relates the bitmap to its user only through UserFk.
        /// </summary>
        protected internal virtual User User { get; set; }

        /// <summary>
        /// Photo and Signature may each be null, so a row can hold one image without the other.
        /// </summary>
        public byte[] Photo { get; set; }

        public byte[] Signature { get; set; }

        #endregion

        #region Unison Defined Fields
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        [Timestamp, MaxLength(8), Column("sqlversion", TypeName = "timestamp")]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        public bool IsDeleted { get; set; }

        #endregion
    }
}
