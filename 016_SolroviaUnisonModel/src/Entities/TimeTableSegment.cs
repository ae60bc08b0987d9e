/*
 * Maps one segment of a node's time table for one day type. StartMinute, Length and Level are
 * integers, and the row has keys and navigations to both the node and the day type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Time span of a day type in a time table node.
/// </summary>
[Table("TimeTableSegment")]
public class TimeTableSegment : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int DayType_fk { get; set; }

    public int Length { get; set; }

    public int Level { get; set; }

    public int Node_fk { get; set; }

    /// <summary>
    /// StartMinute and Length are plain ints with no range attributes, so their bounds are not
    /// checked in this class.
    /// </summary>
    public int StartMinute { get; set; }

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

    public virtual DayType DayType { get; set; }
    public virtual Node Node { get; set; }
}
