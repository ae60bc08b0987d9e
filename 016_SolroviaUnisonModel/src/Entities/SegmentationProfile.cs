/*
 * Maps one row of the SegmentationProfile table to an object through data annotation attributes.
 * It holds scalar columns, database-computed version columns, a concurrency token and fifteen
 * navigation collections to related entities. The constructor fills every collection with an empty
 * HashSet, so a newly created profile can have items added before it is ever saved or loaded. The
 * collections are protected internal, so only code in this assembly or in a subclass can reach
 * them.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [System.ComponentModel.DataAnnotations.Schema.Table("SegmentationProfile")]
    public class SegmentationProfile : IKey, IMarkDeleted, IVersionable
    {
        /// <summary>
        /// Without these assignments, adding to any collection of a newly constructed profile would
        /// throw a null reference exception.
        /// </summary>
        public SegmentationProfile()
        {
            AccessGroups = new HashSet<AccessGroup>();
            AlarmTypes = new HashSet<AlarmType>();
            CardLayouts = new HashSet<CardLayout>();
            CardProfiles = new HashSet<CardProfile>();
            ClientRoles = new HashSet<ClientRole>();
            GraphicViews = new HashSet<GraphicView>();
            LogQueries = new HashSet<LogQuery>();
            Nodes = new HashSet<Node>();
            OperatorGroups = new HashSet<OperatorGroup>();
            OperatorGroupSegmentationProfiles = new HashSet<OperatorGroupSegmentationProfile>();
            ProfileAccesses = new HashSet<ProfileAccess>();
            Reports = new HashSet<Report>();
            SelectedSegmentationProfiles = new HashSet<SelectedSegmentationProfile>();
            TermTemplates = new HashSet<TermTemplate>();
            Users = new HashSet<User>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        /// <summary>
        /// Required also rejects an empty string during validation, and StringLength caps the name
        /// at 512 characters for both validation and the column size.
        /// </summary>
        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        /// <summary>
        /// No length attribute is set, so the column is unbounded, yet the value may still not be
        /// null or empty.
        /// </summary>
        [Required]
        public string Description { get; set; }

        public bool IsDeleted { get; set; }

        public bool MustBeAttended { get; set; }

        /// <summary>
        /// Computed means the database fills CreateVersion and Version on insert and update and the
        /// values are read back after a save. Any value set in code is not written.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        /// <summary>
        /// Row version used as the optimistic concurrency token: an update or delete whose original
        /// value no longer matches the stored one fails instead of overwriting another writer's
        /// change. Eight bytes is the size of a SQL Server timestamp.
        /// </summary>
        [Column(TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; set; }

        /// <summary>
        /// Virtual so a lazy-loading proxy can override it; every navigation collection below
        /// follows the same pattern.
        /// </summary>
        protected internal virtual ICollection<AccessGroup> AccessGroups { get; set; }

        protected internal virtual ICollection<AlarmType> AlarmTypes { get; set; }

        protected internal virtual ICollection<CardLayout> CardLayouts { get; set; }

        protected internal virtual ICollection<CardProfile> CardProfiles { get; set; }

        protected internal virtual ICollection<ClientRole> ClientRoles { get; set; }

        protected internal virtual ICollection<GraphicView> GraphicViews { get; set; }

        protected internal virtual ICollection<LogQuery> LogQueries { get; set; }

        protected internal virtual ICollection<Node> Nodes { get; set; }

        protected internal virtual ICollection<OperatorGroup> OperatorGroups { get; set; }

        protected internal virtual ICollection<OperatorGroupSegmentationProfile> OperatorGroupSegmentationProfiles { get; set; }

        protected internal virtual ICollection<ProfileAccess> ProfileAccesses { get; set; }

        protected internal virtual ICollection<Report> Reports { get; set; }

        protected internal virtual ICollection<SelectedSegmentationProfile> SelectedSegmentationProfiles { get; set; }

        protected internal virtual ICollection<TermTemplate> TermTemplates { get; set; }

        protected internal virtual ICollection<User> Users { get; set; }
    }
}
