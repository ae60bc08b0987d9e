/*
 * Maps a TermTemplate row together with its links to a device type, an optional folder, an
 * optional segmentation profile, the devices that use it and its TermTemplateConfig entries. The
 * constructor starts both collections empty, so a new template can take children before it is
 * saved. Version, CreateVersion and ChangeDate are computed by the database, and sqlversion guards
 * concurrent updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Table("TermTemplate")]
    public class TermTemplate : IKey
    {
        public TermTemplate()
        {
            // Empty sets rather than null, so callers can Add without a null check. HashSet also
            // keeps the same instance from being added twice.
            Devices = new HashSet<Device>();
            TermTemplateConfigs = new HashSet<TermTemplateConfig>();
        }

        #region Public Properties
        [Key, Column("pk")]
        public int Pk { get; set; }

        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        public int DeviceType_fk { get; set; }

        /// <summary>
        /// Nullable, so a template may have no folder. In that case Folder stays null.
        /// </summary>
        public int? Folder_fk { get; set; }

        public int? SegmentationProfile_fk { get; set; }

        public bool IsDefault { get; set; }

        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        /// <summary>
        /// Entity Framework puts the loaded value into the WHERE clause of updates and deletes. A
        /// save against a row that has changed since it was loaded then affects no rows and throws
        /// a concurrency exception.
        /// </summary>
        [Timestamp, MaxLength(8), Column(TypeName = "timestamp")]
        public byte[] sqlversion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; set; }
        #endregion
        #region Public Virtual Properties

        public virtual ICollection<Device> Devices { get; set; }

        public virtual DeviceType DeviceType { get; set; }

        public virtual Folder Folder { get; set; }

        public virtual SegmentationProfile SegmentationProfile { get; set; }

        public virtual ICollection<TermTemplateConfig> TermTemplateConfigs { get; set; }
        #endregion
    }
}
