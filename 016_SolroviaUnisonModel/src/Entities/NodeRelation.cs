namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using Solrovia.Unison.Model.Interfaces;
    /// <summary>
    /// Class that encapsulates a relation between two nodes
    /// </summary>
    [Table("NodeRelation")]
    public class NodeRelation : IKey, IMarkDeleted, IVersionable, ICompositeVersionable
    {
        /// <summary>
        /// Primary key, mapped to the lowercase "pk" column.
        /// </summary>
        [Key]
        [Column("pk")]
        public int Pk { get; set; }
        /// <summary>
        /// Owner and target are both foreign keys into Node, so each relation is directed from one
        /// node to another.
        /// </summary>
        [Column("OwnerNode_fk")]
        public int OwnerNodeFk { get; set; }
        public virtual Node OwnerNode { get; set; }
        [Column("TargetNode_fk")]
        public int TargetNodeFk { get; set; }
        public virtual Node TargetNode { get; set; }
        public int LocalType { get; set; }
        public int GlobalType { get; set; }
        /// <summary>
        /// Required but empty allowed: null is rejected on validation while an empty string passes,
        /// so store "" when there are no settings.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        public string Settings { get; set; }

        /// <summary>
        /// Computed by the database; Entity Framework never writes this value and reloads it after
        /// insert and update.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// SQL Server rowversion used as the optimistic concurrency token; an update whose stored
        /// value no longer matches fails with a concurrency exception.
        /// </summary>
        [Timestamp]
        [MaxLength(8)]
        [Column("sqlversion", TypeName = "timestamp")]
        public byte[] SqlVersion { get; internal set; }

        /// <summary>
        /// Change date, automatically updated by the SQL server
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        /// <summary>
        /// Change flags
        /// </summary>
        public long ChangeFlags { get; internal set; }

        /// <summary>
        /// Flag to check if the obect is deleted
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// The object's current version
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        /// <summary>
        /// The value used to check composite object changes. 
        /// Not mapped on the database
        /// </summary>
        [NotMapped]
        public long CompositeVersion {get; set; }
    }
}
