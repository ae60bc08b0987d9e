/*
 * Maps the ClientMachine table: a workstation identified by an IP string and tied to a node,
 * together with the operator group members bound to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Client workstation that an operator group member may be bound to.
/// </summary>
[Table("ClientMachine")]
public class ClientMachine : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    /// <summary>
    /// StringLength(64) sizes the column and fails data-annotation validation for longer values.
    /// That still leaves room for the longest textual IPv6 forms.
    /// </summary>
    [StringLength(64)]
    public string IP { get; set; }

    public int Node_fk { get; set; }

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

    public virtual Node Node { get; set; }

    public virtual ICollection<OperatorGroupMember> OperatorGroupMembers { get; set; }

    /// <summary>
    /// Initialises the member set, so the collection is non-null from construction onward.
    /// </summary>
    public ClientMachine()
    {
        OperatorGroupMembers = new HashSet<OperatorGroupMember>();
    }
}
