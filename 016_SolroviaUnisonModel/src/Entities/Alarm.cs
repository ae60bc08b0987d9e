/*
 * Maps one row of the Alarm table for Entity Framework. Scalar properties hold the foreign keys,
 * the event data, and the date, operator and source IP of each handling step. The virtual
 * properties navigate to the type, term and queue, and to the child actions and method calls.
 * Several columns are database-computed, so EF reads them back after a save rather than writing
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

[Table("Alarm")]
public class Alarm : IKey, IMarkDeleted, IVersionable, ICompositeVersionable, IAreaOfResponsibilityObject
{
    #region Properties (39)

    /// <summary>
    /// Pk is the primary key, mapped to the lowercase pk column; as an int key without
    /// DatabaseGenerated(None), EF convention makes it store-generated, so leave it 0 on insert.
    /// </summary>
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    [Column("AlarmType_fk")]
    public int AlarmTypeFk { get; set; }

    [Column("Term_fk")]
    public int TermFk { get; set; }

    [Column("AlarmQueue_fk")]
    public int AlarmQueueFk { get; set; }

    public int Priority { get; set; }

    public bool TestMode { get; set; }

    public int EventValue { get; set; }

    public string EventText { get; set; }

    public DateTime SourceDate { get; set; }

    [Required]
    public string Cookie { get; set; }

    public DateTime ActivatedDate { get; set; }

    /// <summary>
    /// These date, operator and IP fields are nullable, so a row can be saved before any of these
    /// steps has values.
    /// </summary>
    public DateTime? DeactivatedDate { get; set; }

    public DateTime? AckDate { get; set; }

    [Column("AckOperatorPK")]
    public int? AckOperatorPk { get; set; }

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

    public DateTime? ResetDate { get; set; }

    [Column("ResetOperatorPK")]
    public int? ResetOperatorPk { get; set; }

    [StringLength(512)]
    public string ResetOperatorName { get; set; }

    public DateTime? CloseDate { get; set; }

    [Column("CloseOperatorPK")]
    public int? CloseOperatorPk { get; set; }

    [StringLength(512)]
    public string CloseOperatorName { get; set; }

    /// <summary>
    /// UserState and Active are Computed: values assigned in code are not written, and EF refreshes
    /// them from the database after each insert or update.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public int UserState { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public bool Active { get; set; }

    public int RecycleCount { get; set; }

    [StringLength(512)]
    [Column("AckSourceIP")]
    public string AckSourceIp { get; set; }

    [StringLength(512)]
    [Column("ResetSourceIP")]
    public string ResetSourceIp { get; set; }

    [StringLength(512)]
    [Column("CloseSourceIP")]
    public string CloseSourceIp { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long CreateVersion { get; internal set; }

    /// <summary>
    /// Eight-byte row version that EF uses as a concurrency token: updates and deletes match on the
    /// original value and fail with a concurrency exception if another writer changed the row
    /// first.
    /// </summary>
    [MaxLength(8)]
    [Timestamp]
    [Column("sqlversion", TypeName = "timestamp")]
    public byte[] SqlVersion { get; internal set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; internal set; }

    public long ChangeFlags { get; internal set; }

    public bool IsDeleted { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; internal set; }

    #endregion Properties

    #region Virtual properties (5)

    public virtual AlarmType AlarmType { get; set; }

    public virtual Term Term { get; set; }

    public virtual AlarmQueue AlarmQueue { get; set; }

    public virtual ICollection<AlarmAction> AlarmActions { get; set; }

    public virtual ICollection<MethodCall> MethodCalls { get; set; }

    #endregion Virtual properties

    #region ICompositeVersionable (1)

    /// <summary>
    /// NotMapped, so CompositeVersion is never stored or loaded and stays 0 until code assigns it.
    /// </summary>
    [NotMapped]
    public long CompositeVersion { get; set; }

    #endregion ICompositeVersionable

    /// <summary>
    /// Empty sets let a new Alarm collect actions and method calls before it is saved, without null
    /// checks.
    /// </summary>
    public Alarm()
    {
        AlarmActions = new HashSet<AlarmAction>();
        MethodCalls = new HashSet<MethodCall>();
    }
}
