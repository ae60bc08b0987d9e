/*
 * Maps a note addressed to an operator: its creation date, integer Flags, text, an owner key and
 * an optional sender key, each of which points to an Operator row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Note sent to an operator.
/// </summary>
[Table("OperatorNote")]
public class OperatorNote : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public DateTime CreateDate { get; set; }

    public int Flags { get; set; }

    public int Owner_fk { get; set; }

    /// <summary>
    /// Sender_fk is nullable while Owner_fk is not, so a note always has an owner but may have no
    /// sender.
    /// </summary>
    public int? Sender_fk { get; set; }

    public string Text { get; set; }

    public bool IsDeleted { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long CreateVersion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; set; }

    [MaxLength(8)]
    [Timestamp]
    [Column(TypeName = "timestamp")]
    public byte[] sqlversion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    /// <summary>
    /// The two navigations of type Operator sit beside the two operator keys; their names do not
    /// say which key each one follows.
    /// </summary>
    public virtual Operator Operator { get; set; }
    public virtual Operator Operator1 { get; set; }
}
