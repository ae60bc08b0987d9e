/*
 * Maps one NodeTag row, which links a node to a tag through two integer keys. It also carries the
 * shared bookkeeping columns (deleted flag, versions, timestamp, change date and flags) and
 * navigations to both ends.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Tag attached to a node.
/// </summary>
[Table("NodeTag")]
public class NodeTag : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int Node_fk { get; set; }

    public int Tag_fk { get; set; }

    public bool IsDeleted { get; set; }

    /// <summary>
    /// Computed means the database fills CreateVersion and EF only reads it back after an insert or
    /// update, so a value set here is not written.
    /// </summary>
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

    public virtual Node Node { get; set; }
    public virtual Tag Tag { get; set; }
}
