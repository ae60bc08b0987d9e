/*
 * Maps one AlarmLog row. It copies the alarm data together with the names of its type, queue, node
 * and event, so a log record can be read without joining to those tables. Its only navigation is
 * the collection of action log entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

[Table("AlarmLog")]
public class AlarmLog : IKey
{
    #region Properties (42)

    /// <summary>
    /// DatabaseGenerated(None) turns off store-generated keys: the caller must assign Pk before
    /// insert, and two inserts with the same value collide on the primary key.
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    [Column("pk")]
    public int Pk { get; set; }

    public DateTime ActivatedDate { get; set; }

    public DateTime DeactivatedDate { get; set; }

    /// <summary>
    /// Unlike on Alarm, the deactivation, ack, reset and close dates and operator keys are
    /// non-nullable, and the matching names and source IPs are Required, so a row needs values for
    /// all of these steps; the de-ack and take-over fields stay optional.
    /// </summary>
    public DateTime AckDate { get; set; }

    public int AckOperatorPK { get; set; }

    [Required]
    [StringLength(512)]
    public string AckOperatorName { get; set; }

    public DateTime? DeAckDate { get; set; }

    [Column("DeAckOperatorPK")]
    public int? DeAckOperatorPk { get; set; }

    [StringLength(512)]
    public string DeAckOperatorName { get; set; }

    public DateTime? TakeOverDate { get; set; }

    [Column("TakeOverOperatorPK")]
    public int? TakeOverOperatorPk { get; set; }

    [StringLength(512)]
    public string TakeOverOperatorName { get; set; }

    public DateTime ResetDate { get; set; }

    public int ResetOperatorPK { get; set; }

    [Required]
    [StringLength(512)]
    public string ResetOperatorName { get; set; }

    public DateTime CloseDate { get; set; }

    public int CloseOperatorPK { get; set; }

    [Required]
    [StringLength(512)]
    public string CloseOperatorName { get; set; }

    public int AlarmTypePK { get; set; }

    [Required]
    [StringLength(512)]
    public string AlarmTypeName { get; set; }

    public int AlarmQueuePK { get; set; }

    [Required]
    [StringLength(512)]
    public string AlarmQueueName { get; set; }

    public int Priority { get; set; }

    public int NodePK { get; set; }

    [Required]
    [StringLength(512)]
    public string NodeName { get; set; }

    public int EventPK { get; set; }

    [Required]
    [StringLength(512)]
    public string EventName { get; set; }

    public int EventValue { get; set; }

    [Required]
    public string EventText { get; set; }

    public DateTime SourceDate { get; set; }

    public bool TestMode { get; set; }

    public int RecycleCount { get; set; }

    /// <summary>
    /// LogDate has no default, unlike in AlarmDetailLog, so a value left unset is
    /// DateTime.MinValue.
    /// </summary>
    public DateTime LogDate { get; set; }

    [Required]
    [StringLength(512)]
    public string NodeLabel { get; set; }

    [Required]
    public string NodeDescription { get; set; }

    [Required]
    [StringLength(512)]
    public string AckSourceIP { get; set; }

    [Required]
    [StringLength(512)]
    public string ResetSourceIP { get; set; }

    [Required]
    [StringLength(512)]
    public string CloseSourceIP { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; set; }

    /// <summary>
    /// Row version used as a concurrency token, as in the other entities; Version and ChangeDate
    /// are computed and read back after saving.
    /// </summary>
    [MaxLength(8)]
    [Timestamp]
    [Column(TypeName = "timestamp")]
    public byte[] sqlversion { get; set; }

    #endregion Properties

    #region Virtual properties (1)

    public virtual ICollection<AlarmActionLog> AlarmActionLogs { get; set; }

    #endregion Virtual properties

    /// <summary>
    /// Starting AlarmActionLogs as an empty set lets a new row gather action log entries before it
    /// is saved.
    /// </summary>
    public AlarmLog()
    {
        AlarmActionLogs = new HashSet<AlarmActionLog>();
    }
}
