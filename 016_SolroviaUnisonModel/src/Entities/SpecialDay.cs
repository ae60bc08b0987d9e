/*
 * Maps a named special day with its next date, an integer priority and a SpecialDayRecurringType
 * value. The day counts as the day type in DayType_fk and can optionally be bound to a calendar.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Special day of a calendar and the day type it counts as.
/// </summary>
[Table("SpecialDay")]
public class SpecialDay : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    /// <summary>
    /// Calendar_fk is nullable, so a special day can exist with no Calendar row, whereas DayType_fk
    /// is always required.
    /// </summary>
    public int? Calendar_fk { get; set; }

    public int DayType_fk { get; set; }

    public string Name { get; set; }

    public DateTime NextDate { get; set; }

    /// <summary>
    /// Priority is a plain int, and nothing in this class decides which of two overlapping days
    /// wins.
    /// </summary>
    public int Priority { get; set; }

    public Solrovia.Unison.Abstractions.Enums.SpecialDayRecurringType Recurring { get; set; }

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

    public virtual Calendar Calendar { get; set; }
    public virtual DayType DayType { get; set; }
}
