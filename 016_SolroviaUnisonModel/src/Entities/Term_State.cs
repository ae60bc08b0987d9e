/*
 * Maps the stored state of a term, with the node and event it belongs to, the last event value and
 * text, and the test, reset, blocked and undefined flags. Foreign keys are mapped to the Term_fk,
 * Node_fk and Event_fk columns. The version and change fields have internal setters, so only this
 * assembly can assign them. CompositeVersion lives only in memory and is not stored.
 */
#region Using

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

#endregion

namespace Solrovia.Unison.Model.Entities
{
    [Table("Term_State")]
    public class Term_State : IKey, IMarkDeleted, IVersionable, ICompositeVersionable
    {
        #region Public Properties

        [Key, Column("pk")]
        public int Pk { get; set; }

        [Column("Term_fk")]
        public int TermFk { get; set; }

        /// <summary>
        /// Protected internal, so only this assembly and derived types reach the owning Term.
        /// Outside code uses TermFk instead.
        /// </summary>
        protected internal virtual Term Term { get; set; }

        /// <summary>
        /// Active and EventValue are nullable, so a state can record that no value is known. Null
        /// is different from false or 0.
        /// </summary>
        public bool? Active { get; set; }

        public int? EventValue { get; set; }

        [Required]
        public string EventText { get; set; }

        public bool TestMode { get; set; }

        public bool SysReset { get; set; }

        public bool Blocked { get; set; }

        public bool IsUndefined { get; set; }

        public DateTime SourceDate { get; set; }

        [Required]
        public string Cookie { get; set; }

        [Column("Node_fk")]
        public int NodeFk { get; set; }

        public virtual Node Node { get; set; }

        [Column("Event_fk")]
        public int EventFk { get; set; }

        public virtual Event Event { get; set; }

        public int? ModePriority { get; set; }

        #endregion

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// Maps the property to the sqlversion column. It serves as the optimistic concurrency
        /// token for updates.
        /// </summary>
        [Timestamp, MaxLength(8), Column("sqlversion", TypeName = "timestamp")]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        /// <summary>
        /// NotMapped: Entity Framework neither reads nor writes this, so it holds whatever value
        /// the code assigns after loading, and 0 on a fresh instance.
        /// </summary>
        [NotMapped]
        public long CompositeVersion { get; set; }
    }
}
