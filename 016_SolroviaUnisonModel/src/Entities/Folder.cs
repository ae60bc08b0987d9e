/*
 * Maps a Folder row through Entity Framework data annotations. Folders form a tree: each one may
 * point to a parent through ParentFk and Parent, and it holds its subfolders in ChildrenFolders.
 * It also exposes inverse collections for the many entity kinds that can be filed under a folder.
 * The database produces Version, CreateVersion and ChangeDate, and SqlVersion is the concurrency
 * token checked on save.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Collections.Generic;
    using Solrovia.Unison.Model.Interfaces;

    [Table("Folder")]
    public class Folder : IKey, IMarkDeleted, IVersionable
    {
        /// <summary>
        /// Every navigation collection starts as an empty set, so code can add related items to a
        /// new, unsaved folder instead of meeting null.
        /// </summary>
        public Folder()
        {
            AccessGroups = new HashSet<AccessGroup>();
            AlarmTypes = new HashSet<AlarmType>();
            CardLayouts = new HashSet<CardLayout>();
            CardProfiles = new HashSet<CardProfile>();
            ChildrenFolders = new HashSet<Folder>();
            GraphicViews = new HashSet<GraphicView>();
            LogQueries = new HashSet<LogQuery>();
            Nodes = new HashSet<Node>();
            Reports = new HashSet<Report>();
            TermTemplates = new HashSet<TermTemplate>();
            Users = new HashSet<User>();
        }

        [Key, Column("pk")]
        public int Pk { get; set; }

        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        /// <summary>
        /// Null marks a folder with no parent, which is a root of the tree.
        /// </summary>
        [Column("Parent_fk")]
        public int? ParentFk { get; set; }

        public virtual Folder Parent { get; set; }

        public Guid ViewId { get; set; }

        [Required]
        [StringLength(128)]
        public string ObjectType { get; set; }

        [Required]
        [StringLength(128)]
        public string TreePath { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Computed means EF never writes this column and reads the stored value back after inserts
        /// and updates. The internal setter stops code outside the assembly from assigning it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// Row version stored as an 8-byte timestamp. EF puts the loaded value in the WHERE clause
        /// of updates and deletes, so if another writer changed the row since it was loaded, the
        /// save fails with a concurrency exception.
        /// </summary>
        [Column("sqlversion", TypeName = "timestamp"), MaxLength(8), Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; internal set; }

        protected internal virtual ICollection<AccessGroup> AccessGroups { get; set; }
        protected internal virtual ICollection<AlarmType> AlarmTypes { get; set; }
        protected internal virtual ICollection<CardLayout> CardLayouts { get; set; }
        protected internal virtual ICollection<CardProfile> CardProfiles { get; set; }
        protected internal virtual ICollection<Folder> ChildrenFolders { get; set; }
        protected internal virtual ICollection<GraphicView> GraphicViews { get; set; }
        protected internal virtual ICollection<LogQuery> LogQueries { get; set; }
        protected internal virtual ICollection<Node> Nodes { get; set; }
        protected internal virtual ICollection<Report> Reports { get; set; }
        protected internal virtual ICollection<TermTemplate> TermTemplates { get; set; }
        protected internal virtual ICollection<User> Users { get; set; }
    }
}
