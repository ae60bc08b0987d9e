/*
 * Maps the ManualNodeType table, which pairs a parent node type with a child node type through two
 * keys and two navigations.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Node type that may be added by hand below a parent node type.
/// </summary>
[Table("ManualNodeType")]
public class ManualNodeType : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int ChildType_fk { get; set; }

    public int ParentType_fk { get; set; }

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
    /// Both navigations point at NodeType, and neither name matches its key column by convention.
    /// Types and names alone therefore do not show which key feeds which navigation.
    /// </summary>
    public virtual NodeType ChildNodeType { get; set; }
    public virtual NodeType ParentNodeType { get; set; }
}
