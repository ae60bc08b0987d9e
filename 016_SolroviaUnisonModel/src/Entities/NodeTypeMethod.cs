namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using Solrovia.Unison.Model.Interfaces;

    /// <summary>
    /// Class that encapsulates the device type's methods
    /// </summary>
    [Table("NodeTypeMethod")]
    public class NodeTypeMethod : IKey, IVersionable, IMarkDeleted
    {
        [Key]
        [Column("pk")]
        public int Pk { get; set; }
        /// <summary>
        /// Property names match the column names directly, so no Column attributes are needed here.
        /// </summary>
        public int NodeType_fk { get; set; }
        public int Method_fk { get; set; }
        /// <summary>
        /// Nullable: a method row need not be tied to a control event.
        /// </summary>
        public int? ControlEvent_fk { get; set; }
        public int Comparator { get; set; }
        public int Constant { get; set; }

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
        /// The lowercase property name itself gives the "sqlversion" column; it is used as the
        /// optimistic concurrency token.
        /// </summary>
        [Timestamp]
        [MaxLength(8)]
        [Column(TypeName="timestamp")]
        public byte[] sqlversion { get; internal set; }

        /// <summary>
        /// Change date, automatically updated by the SQL server
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }
        public long ChangeFlags { get; internal set; }
        protected internal virtual Event Event { get; set; }
        /// <summary>
        /// Not virtual, unlike Event, so Entity Framework cannot lazy-load it; it is only filled
        /// when included explicitly or already tracked.
        /// </summary>
        protected internal Method Method { get; set; }


        public virtual NodeType NodeType { get; set; }
    }
}
