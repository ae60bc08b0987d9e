/*
 * Maps a user's stay in a presence zone: the zone and user keys, the entrance time and navigations
 * to both rows. It also has the shared deleted, version and change columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// User currently inside a presence zone.
/// </summary>
[Table("PresenceZoneUser")]
public class PresenceZoneUser : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    /// <summary>
    /// EntranceTime is a plain DateTime set by callers, unlike ChangeDate, which the database
    /// computes.
    /// </summary>
    public DateTime EntranceTime { get; set; }

    public int PresenceZone_fk { get; set; }

    public int User_fk { get; set; }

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

    public virtual PresenceZone PresenceZone { get; set; }
    public virtual User User { get; set; }
}
