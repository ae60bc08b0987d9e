/*
 * Maps a stored card layout file with its file type, its photo and signature index values, an
 * optional folder and an optional segmentation profile. It also holds the cards that use the
 * layout. The folder and profile navigations are not public, so callers read their names through
 * FolderName and SegmentationProfileName. The Cards collection is likewise kept non-public.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Unison.Model.Interfaces;

    [Serializable]
    [Table("CardLayout")]
    public class CardLayout : IKey
    {
        public CardLayout()
        {
            // Starts empty so the collection is never null on a newly built layout.
            this.Cards = new HashSet<Card>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        [Required]
        public byte[] FileData { get; set; }

        public int FileType { get; set; }

        public int PhotoIndex { get; set; }

        public int SignatureIndex { get; set; }

        [Column("Folder_fk")]
        public int? FolderFk { get; set; }

        public string FolderName 
        { 
            get 
            {
                // A null navigation, whether FolderFk is null or the folder was not loaded, gives
                // a null name instead of an exception; SegmentationProfileName follows the same
                // rule.
                if (this.InternalFolder == null) 
                    return null;
                return this.InternalFolder.Name;
            }
        }

        protected internal virtual Folder InternalFolder { get; set; }

        [Column("SegmentationProfile_fk")]
        public int? SegmentationProfileFk { get; set; }

        protected internal virtual SegmentationProfile SegmentationProfile { get; set; }

        public string SegmentationProfileName
        {
            get
            {
                if (this.SegmentationProfile == null)
                    return null;
                return this.SegmentationProfile.Name;
            }
        }

        /// <summary>
        /// Filled by the database and read back; the internal setter stops callers outside the
        /// assembly from assigning it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        [Column("sqlversion", TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        public bool IsDeleted { get; set; }

        protected internal virtual ICollection<Card> Cards { get; set; }
    }
}
