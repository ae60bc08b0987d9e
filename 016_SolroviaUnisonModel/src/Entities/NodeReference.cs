/*
 * Maps the NodeReference table: a node points at a row of any table, named by ReferenceTable and
 * ReferencePK. Each reference also has free-text settings and a LocalType number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Reference from a node to a row of another table.
/// </summary>
[Table("NodeReference")]
public class NodeReference : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int LocalType { get; set; }

    public int OwnerNode_fk { get; set; }

    /// <summary>
    /// This pair alone identifies the target. No foreign key or navigation is declared for it, so
    /// nothing in this mapping ties it to the named table.
    /// </summary>
    public int ReferencePK { get; set; }

    [StringLength(255)]
    public string ReferenceTable { get; set; }

    public string Settings { get; set; }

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
    /// Navigation for OwnerNode_fk. Its name differs from the key's name, so the link is not made
    /// by naming convention.
    /// </summary>
    public virtual Node Node { get; set; }
}
