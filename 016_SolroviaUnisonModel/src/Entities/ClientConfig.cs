/*
 * Maps the ClientConfig table, which stores an XML settings string tagged with a Guid. Each row
 * links to an operator, an operator group and a group member.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Client settings (XML) of an operator in an operator group.
/// </summary>
[Table("ClientConfig")]
public class ClientConfig : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int Operator_fk { get; set; }

    public int OperatorGroup_fk { get; set; }

    /// <summary>
    /// All three keys are non-nullable ints, so Entity Framework treats each of the three
    /// relationships as required.
    /// </summary>
    public int OperatorGroupMember_fk { get; set; }

    /// <summary>
    /// The XML is kept as a plain string, and nothing in this class parses or checks it.
    /// </summary>
    public string XmlData { get; set; }

    public Guid ConfigID { get; set; }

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

    public virtual Operator Operator { get; set; }
    public virtual OperatorGroup OperatorGroup { get; set; }
    public virtual OperatorGroupMember OperatorGroupMember { get; set; }
}
