/*
 * Maps one row of the NodeType table to an object through data-annotation attributes: scalar
 * columns, integer foreign keys paired with virtual navigation properties, and child collections
 * reached from the type. The version, create-version and change-date values are computed by the
 * database and have internal setters. The timestamp column is the row-version concurrency token.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using Solrovia.Unison.Model.Interfaces;

    /// <summary>
    /// Class that encapsulates a single equipment type
    /// </summary>
    [Table("NodeType")]
    public class NodeType : IKey, IVersionable, IMarkDeleted
    {
        /// <summary>
        /// Starts every child collection as an empty HashSet, so a newly built type enumerates its
        /// children as empty instead of failing on null.
        /// </summary>
        public NodeType()
        {
            ManualNodeTypes = new HashSet<ManualNodeType>();
            ManualNodeTypes1 = new HashSet<ManualNodeType>();
            Nodes = new HashSet<Node>();
            NodeTypeEvents = new HashSet<NodeTypeEvent>();
            NodeTypeMethods = new HashSet<NodeTypeMethod>();
            NodeTypeParamDescs = new HashSet<NodeTypeParamDesc>();
            TermTemplateConfigs = new HashSet<TermTemplateConfig>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }
        [Column("DeviceType_fk")]
        public int DeviceTypeFk { get; set; }
        public virtual DeviceType DeviceType { get; set; }
        [Column("Icon_fk")]
        public int IconFk { get; set; }
        public virtual Icon Icon { get; set; }
        /// <summary>
        /// Nullable, unlike the non-nullable device-type and icon keys, so a type may exist with no
        /// default symbol.
        /// </summary>
        [Column("DefaultSymbol_fk")]
        public int? DefaultSymbolFk { get; set; }
        public virtual Symbol DefaultSymbol { get; set; }
        [Required, StringLength(512)]
        public string Name { get; set; }
        [Column("NodeTypeID")]
        public int NodeTypeId { get; set; }
        public int Category { get; set; }
        public int TypeFlags { get; set; }
        /// <summary>
        /// AllowEmptyStrings lets validation accept an empty string while still rejecting null;
        /// StringLength caps the value at 512 characters.
        /// </summary>
        [Required(AllowEmptyStrings=true), StringLength(512),
        Column("PPageURL")]
        public string PPageUrl { get; set; }

        [Required(AllowEmptyStrings=true), StringLength(255)]
        public string DesignerGroup { get; set; }

        /// <summary>
        /// Computed by the database; the internal setter keeps code outside this assembly from
        /// assigning it, and the same pattern holds for the change date and version.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// Timestamp marks this 8-byte rowversion as the concurrency token, so an update is checked
        /// against the value read with the row.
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
        /// The object's current version
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        /// <summary>
        /// Flag to check if the obect is deleted
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Protected internal keeps these child sets visible only to this assembly and to
        /// subclasses.
        /// </summary>
        protected internal virtual ICollection<ManualNodeType> ManualNodeTypes { get; set; }
        protected internal virtual ICollection<ManualNodeType> ManualNodeTypes1 { get; set; }
        protected internal virtual ICollection<Node> Nodes { get; set; }
        protected internal virtual ICollection<NodeTypeEvent> NodeTypeEvents { get; set; }
        protected internal virtual ICollection<NodeTypeMethod> NodeTypeMethods { get; set; }
        protected internal virtual ICollection<NodeTypeParamDesc> NodeTypeParamDescs { get; set; }
        protected internal virtual ICollection<TermTemplateConfig> TermTemplateConfigs { get; set; }

    }
}
