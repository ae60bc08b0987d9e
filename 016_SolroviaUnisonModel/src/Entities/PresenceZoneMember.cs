/*
 * Maps one member of a presence zone, keyed by DoorEnv_fk and PresenceZone_fk. It has separate in
 * and out functions, both taken from the PresenceZoneMemberType enum.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Door environment that leads into or out of a presence zone.
/// </summary>
[Table("PresenceZoneMember")]
public class PresenceZoneMember : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int DoorEnv_fk { get; set; }

    /// <summary>
    /// InFunction and OutFunction share one enum type but are separate columns, so the two
    /// directions are set independently.
    /// </summary>
    public Solrovia.Unison.Abstractions.Enums.PresenceZoneMemberType InFunction { get; set; }

    public Solrovia.Unison.Abstractions.Enums.PresenceZoneMemberType OutFunction { get; set; }

    public int PresenceZone_fk { get; set; }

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
    /// Node is the only navigation besides PresenceZone, and DoorEnv_fk is the only key besides
    /// PresenceZone_fk.
    /// </summary>
    public virtual Node Node { get; set; }
    public virtual PresenceZone PresenceZone { get; set; }
}
