/*
 * Maps one AlarmDetailLog entry: which operator performed which named action on an alarm, when,
 * from which source IP, and the state before and after. Optional keys point to the method call,
 * alarm action or auto action involved.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

[Table("AlarmDetailLog")]
public class AlarmDetailLog : IKey, IVersionable, IMarkDeleted
{
    #region Properties (19)

    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int? OperatorPK { get; set; }

    [Required]
    [StringLength(512)]
    public string OperatorName { get; set; }

    [Required]
    [StringLength(512)]
    public string ActionName { get; set; }

    [Required]
    public AlarmDetailLogType LogType { get; set; }

    /// <summary>
    /// LogDate defaults to the UTC time of construction, so an entry built now and saved later
    /// records when the object was created, not when it was written.
    /// </summary>
    [Required]
    public DateTime LogDate { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// AllowEmptyStrings lets the empty default pass validation; only null is rejected.
    /// </summary>
    [Required(AllowEmptyStrings = true)]
    public string PrevState { get; set; } = string.Empty;

    [Required(AllowEmptyStrings = true)]
    public string NewState { get; set; } = string.Empty;

    [Required]
    public int AlarmPK { get; set; }

    /// <summary>
    /// Null when the step has no method call, alarm action or auto action.
    /// </summary>
    public int? MethodCallPK { get; set; }

    public int? AlarmActionPK { get; set; }

    public int? AutoActionPK { get; set; }

    /// <summary>
    /// SourceIP has no default and is Required, so it must be set before saving.
    /// </summary>
    [Required]
    public string SourceIP { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long CreateVersion { get; internal set; }

    [MaxLength(8)]
    [Timestamp]
    [Column("sqlversion", TypeName = "timestamp")]
    public byte[] SqlVersion { get; internal set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; internal set; }

    public long ChangeFlags { get; internal set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; internal set; }

    public bool IsDeleted { get; set; }

    #endregion Properties
}
