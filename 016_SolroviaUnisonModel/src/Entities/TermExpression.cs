/*
 * Maps a row of the TermExpression table, holding a type code, parent and owner node keys, a tree
 * path and version columns. It links expressions to each other through a collection and a single
 * reference of its own type. It declares only IKey, though it carries the same deletion and
 * version columns as the other entities, and its version columns have public setters.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [System.ComponentModel.DataAnnotations.Schema.Table("TermExpression")]
    public class TermExpression : IKey
    {
        public TermExpression()
        {
            Terms = new HashSet<Term>();
            TermExpression1 = new HashSet<TermExpression>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// Nullable, so an expression may have no parent.
        /// </summary>
        public int? Parent_fk { get; set; }

        public int OwnerNode_fk { get; set; }

        /// <summary>
        /// Required rejects null and empty values, and the path may be at most 128 characters,
        /// checked on validation.
        /// </summary>
        [Required]
        [StringLength(128)]
        public string TreePath { get; set; }

        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        [Column(TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; set; }

        public virtual Node Node { get; set; }

        protected internal ICollection<Term> Terms { get; set; }

        /// <summary>
        /// TermExpression1 holds many expressions and TermExpression2 holds one, so expressions
        /// form a one-to-many hierarchy among themselves.
        /// </summary>
        public virtual ICollection<TermExpression> TermExpression1 { get; set; }

        public virtual TermExpression TermExpression2 { get; set; }
    }
}
