/*
 * Maps the Cause table: a named, described cause with a CauseType value, and the method calls that
 * refer to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Named cause an operator can give for a method call.
/// </summary>
[Table("Cause")]
public class Cause : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public string Description { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Entity Framework stores this enum as its underlying integer value unless a conversion is
    /// configured.
    /// </summary>
    public Solrovia.Unison.Abstractions.Enums.CauseType Type { get; set; }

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

    public virtual ICollection<MethodCall> MethodCalls { get; set; }

    /// <summary>
    /// Creates the MethodCalls set up front, so it is never null on a new Cause and children can be
    /// added straight away.
    /// </summary>
    public Cause()
    {
        MethodCalls = new HashSet<MethodCall>();
    }
}
