/*
 * Maps the AlarmActionParamLog table, recording a parameter value for an alarm action log entry.
 * Unlike the live parameter rows, it has no IsDeleted flag and no CreateVersion.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Logged parameter value of an executed alarm action.
/// </summary>
[Table("AlarmActionParamLog")]
public class AlarmActionParamLog : IKey, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int AlarmActionLog_fk { get; set; }

    public DateTime LogDate { get; set; }

    /// <summary>
    /// This is a plain key column with no MethodParamDesc navigation declared beside it, so the
    /// description is not reachable from this entity.
    /// </summary>
    public int MethodParamDescPK { get; set; }

    public string Value { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; set; }

    [MaxLength(8)]
    [Timestamp]
    [Column(TypeName = "timestamp")]
    public byte[] sqlversion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    public virtual AlarmActionLog AlarmActionLog { get; set; }
}
