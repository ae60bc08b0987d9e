/*
 * Maps a named card profile with an optional folder and segmentation profile. It holds two
 * collections: the cards that use the profile and the CardProfileField rows that describe it. It
 * implements IVersionable and IMarkDeleted alongside IKey. Folder and segmentation names are shown
 * through read-only properties while the navigations themselves stay non-public.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Unison.Model.Interfaces;

    [Serializable]
    [Table("CardProfile")]
    public class CardProfile : IKey, IVersionable, IMarkDeleted
    {
        public CardProfile()
        {
            // Both collections start empty so a new profile can hold cards and fields before it is
            // saved.
            this.InternalCards = new HashSet<Card>();
            this.CardProfileFields = new HashSet<CardProfileField>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }
        
        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        [Column("Folder_fk")]
        public int? FolderFk { get; set; }

        public string FolderName 
        { 
            get 
            {
                // Returns null rather than throwing when no folder is linked or the navigation is
                // not loaded.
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

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        [Column("sqlversion", TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }        

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Kept non-public while CardProfileFields is public, so outside the assembly the field
        /// list can be reached but the card list cannot.
        /// </summary>
        protected internal virtual ICollection<Card> InternalCards { get; set; }

        public virtual ICollection<CardProfileField> CardProfileFields { get; set; }
    }
}
