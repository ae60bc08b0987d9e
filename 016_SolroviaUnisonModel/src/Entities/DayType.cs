/*
 * Maps the DayType table: a named kind of day with a designer group and a WeekDayID, referenced by
 * special days and by time table segments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Kind of day (weekday or special) that time table segments are defined for.
/// </summary>
[Table("DayType")]
public class DayType : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public string DesignerGroup { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Stored as a plain int, with no range check or enum mapping declared here.
    /// </summary>
    public int WeekDayID { get; set; }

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

    public virtual ICollection<SpecialDay> SpecialDays { get; set; }
    public virtual ICollection<TimeTableSegment> TimeTableSegments { get; set; }

    /// <summary>
    /// Starts both collections empty, so callers can add special days or segments to a fresh
    /// DayType without first allocating the sets.
    /// </summary>
    public DayType()
    {
        SpecialDays = new HashSet<SpecialDay>();
        TimeTableSegments = new HashSet<TimeTableSegment>();
    }
}
