/*
 * Maps the AlarmTypeLimit table as a link row between an alarm type and a term, each reached
 * through its key column and its navigation property.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Limits an alarm type to the alarms raised by one term.
/// </summary>
[Table("AlarmTypeLimit")]
public class AlarmTypeLimit : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int AlarmType_fk { get; set; }

    public int Term_fk { get; set; }

    public bool IsDeleted { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long CreateVersion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; set; }

    /// <summary>
    /// This row version is a concurrency token. Entity Framework adds the loaded value to the
    /// UPDATE or DELETE condition, so a stale value matches no row and the save throws
    /// DbUpdateConcurrencyException.
    /// </summary>
    [MaxLength(8)]
    [Timestamp]
    [Column(TypeName = "timestamp")]
    public byte[] sqlversion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    public virtual AlarmType AlarmType { get; set; }
    public virtual Term Term { get; set; }
}
