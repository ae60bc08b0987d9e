/*
 * Maps a row of the NoteSubject table: a named subject that groups notes, carries open/closed
 * state and a validity date, and may link to an operator and a node.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using Solrovia.Unison.Model.Interfaces;

    [Table("NoteSubject")]
    public class NoteSubject : IKey
    {
        /// <summary>
        /// Starts Notes as an empty set, so a new subject can take notes before it is saved.
        /// </summary>
        public NoteSubject()
        {
            Notes = new HashSet<Note>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }
        [Required, StringLength(512)]
        public string Name { get; set; }
        /// <summary>
        /// The operator link is optional, but OperatorName is required, so the name is held as text
        /// whether or not an operator row is linked.
        /// </summary>
        public int? Operator_fk { get; set; }
        [Required, StringLength(512)]
        public string OperatorName { get; set; }
        public DateTime SubjectDate { get; set; }
        public DateTime ValidUntil { get; set; }
        /// <summary>
        /// Nullable, so a subject need not belong to a node.
        /// </summary>
        public int? Node_fk { get; set; }

        /// <summary>
        /// Flag to check if the obect is deleted
        /// </summary>
        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }

        /// <summary>
        /// The object's current version
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        /// <summary>
        /// Timestamp marks this rowversion as the concurrency token checked on update.
        /// </summary>
        [Timestamp]
        [MaxLength(8)]
        [Column( TypeName="timestamp")]
        public byte[] sqlversion { get; set; }

        /// <summary>
        /// Change date, automatically updated by the SQL server
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; set; }
        public bool IsClosed { get; set; }

        public virtual Node Node { get; set; }
        public virtual ICollection<Note> Notes { get; set; }
        public virtual Operator Operator { get; set; }
    }
}
