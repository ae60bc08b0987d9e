/*
 * Maps a presence zone tied to one node, with a Rejecting switch and a timeout in seconds. It owns
 * two child collections, its PresenceZoneMember rows and its PresenceZoneUser rows. The
 * constructor sets both to empty sets, so a new zone can be filled before it is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Zone whose occupants are tracked through its doors.
/// </summary>
[Table("PresenceZone")]
public class PresenceZone : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int Node_fk { get; set; }

    public bool Rejecting { get; set; }

    /// <summary>
    /// TimeOutSeconds is a plain int count of seconds with no range attribute, so zero or a
    /// negative value is not rejected by this class.
    /// </summary>
    public int TimeOutSeconds { get; set; }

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

    public virtual ICollection<PresenceZoneMember> PresenceZoneMembers { get; set; }
    public virtual ICollection<PresenceZoneUser> PresenceZoneUsers { get; set; }

    public PresenceZone()
    {
        PresenceZoneMembers = new HashSet<PresenceZoneMember>();
        PresenceZoneUsers = new HashSet<PresenceZoneUser>();
    }
}
