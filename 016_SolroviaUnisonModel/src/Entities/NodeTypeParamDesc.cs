/*
 * Maps one parameter description of a node type: its data type, its default value as text, a
 * DescID and a name, keyed to the node type by NodeType_fk. Each description has a collection of
 * NodeParam rows, which the constructor sets to an empty set so the navigation can be used before
 * anything is loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Description of one parameter of a node type.
/// </summary>
[Table("NodeTypeParamDesc")]
public class NodeTypeParamDesc : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    /// <summary>
    /// Stored as the ParamDescType enum, while DefaultValue stays a string whatever type is set
    /// here.
    /// </summary>
    public Solrovia.Unison.Abstractions.Enums.ParamDescType DataType { get; set; }

    public string DefaultValue { get; set; }

    public int DescID { get; set; }

    public string Name { get; set; }

    public int NodeType_fk { get; set; }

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

    public virtual NodeType NodeType { get; set; }

    public virtual ICollection<NodeParam> NodeParams { get; set; }

    public NodeTypeParamDesc()
    {
        NodeParams = new HashSet<NodeParam>();
    }
}
