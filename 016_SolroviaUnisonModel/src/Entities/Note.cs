/*
 * Maps a Note row: the date and text of one note under a note subject, plus optionally the
 * operator who wrote it, both by key and by a stored name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// One note under a note subject.
/// </summary>
[Table("Note")]
public class Note : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public DateTime NoteDate { get; set; }

    public int NoteSubject_fk { get; set; }

    public string NoteText { get; set; }

    /// <summary>
    /// Operator_fk is nullable, so a note can exist with no Operator row; OperatorName is kept in
    /// its own column beside it.
    /// </summary>
    public int? Operator_fk { get; set; }

    public string OperatorName { get; set; }

    public bool IsDeleted { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long CreateVersion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; set; }

    [MaxLength(8)]
    [Timestamp]
    [Column(TypeName = "timestamp")]
    public byte[] sqlversion { get; set; }

    /// <summary>
    /// ChangeDate is computed by the database, like the two version columns.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    public virtual NoteSubject NoteSubject { get; set; }
    public virtual Operator Operator { get; set; }
}
