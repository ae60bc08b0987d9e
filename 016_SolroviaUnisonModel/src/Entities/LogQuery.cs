/*
 * Maps a saved LogQuery row: a named query with a date range, an interval type, a source and an
 * XML body, optionally filed under a folder and a segmentation profile. Alongside IKey, it carries
 * version, timestamp and deletion-flag columns like the other entities.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [Table("LogQuery")]
    public class LogQuery : IKey
    {
		[Key]
		[Column("pk")]
		public int Pk { get; set; }

        public Guid ViewID { get; set; }

        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        public int IntervalType { get; set; }

        public DateTime DateFrom { get; set; }

        public DateTime DateUntil { get; set; }

        /// <summary>
        /// Required with no length limit, so null or empty text fails validation.
        /// </summary>
        [Required]
        public string XmlData { get; set; }

        /// <summary>
        /// Nullable, so a query need not sit in a folder; the same holds for
        /// SegmentationProfile_fk.
        /// </summary>
        public int? Folder_fk { get; set; }

        public int? SegmentationProfile_fk { get; set; }

        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        [Column(TypeName = "timestamp"), MaxLength(8), Timestamp]
        public byte[] sqlversion { get; set; }

        public int SourceType { get; set; }

        [Required]
        [StringLength(512)]
        public string SourceName { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; set; }

        public virtual Folder Folder { get; set; }

        public virtual SegmentationProfile SegmentationProfile { get; set; }
    }
}
