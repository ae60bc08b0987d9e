/*
 * Maps a row of the Symbol table: a named binary payload with a format code, an optional numeric
 * identifier, database-maintained version columns and the node types that refer to it.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [System.ComponentModel.DataAnnotations.Schema.Table("Symbol")]
    public class Symbol : IKey, IVersionable, ICompositeVersionable, IMarkDeleted
    {
        public Symbol()
        {
            NodeTypes = new HashSet<NodeType>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        /// <summary>
        /// For a non-string value, Required only rejects null, so an empty array still passes
        /// validation.
        /// </summary>
        [Required]
        public Byte[] Data { get; set; }

        public Int32 DataFormat { get; set; }

        /// <summary>
        /// Nullable, so a symbol may have no identifier, and no attribute here makes the value
        /// unique or a key.
        /// </summary>
        public Int32? SymbolId { get; set; }


        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        
        [Column("sqlversion", TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        /// <summary>
        /// Unlike the other entities, this has a public setter; like them, it is computed by the
        /// database, so a value the code sets is not written on save.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        
        public long ChangeFlags { get; internal set; }
       
        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        /// <summary>
        /// Unlike the navigation collections of the other entities in this document, this one is
        /// public; the constructor starts it empty.
        /// </summary>
        public virtual ICollection<NodeType> NodeTypes { get; set; }

        /// <summary>
        /// NotMapped, so the value is neither stored nor loaded.
        /// </summary>
        [NotMapped]
        public long CompositeVersion { get; set; }

    }
}
