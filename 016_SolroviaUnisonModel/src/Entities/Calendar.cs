/*
 * Maps the Calendar table: a named calendar with a default flag, plus collections of the devices
 * that use it and of its special days.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Named calendar of special days that devices follow.
/// </summary>
[Table("Calendar")]
public class Calendar : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public string Name { get; set; }

    public bool IsDefault { get; set; }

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

    public virtual ICollection<Device> Devices { get; set; }
    public virtual ICollection<SpecialDay> SpecialDays { get; set; }

    /// <summary>
    /// Starts both collections as empty HashSets, so a new or materialised calendar can take
    /// children without null checks. This class does not override Equals, so the sets compare by
    /// reference and adding the same instance twice keeps one entry.
    /// </summary>
    public Calendar()
    {
        Devices = new HashSet<Device>();
        SpecialDays = new HashSet<SpecialDay>();
    }
}
