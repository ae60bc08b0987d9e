/*
 * Maps one AlarmType row: name, priority, an enabled flag, automatic ack, reset and close flags, a
 * required queue, an optional test queue, an optional folder and segmentation profile, and
 * optional colour values. Child collections are protected internal and start as empty sets in the
 * constructor, so only this assembly or subclasses can read them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

[Table("AlarmType")]
public class AlarmType : IKey, IVersionable, IMarkDeleted
{
    #region Properties (25)

    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    [Required]
    [StringLength(512)]
    public string Name { get; set; }

    [Required]
    public string Description { get; set; }

    public bool Enabled { get; set; }

    [Column("AlarmQueue_fk")]
    public int AlarmQueueFk { get; set; }

    /// <summary>
    /// TestAlarmQueueFk is nullable while AlarmQueueFk is not, so every type needs a queue but a
    /// test queue is optional.
    /// </summary>
    [Column("TestAlarmQueue_fk")]
    public int? TestAlarmQueueFk { get; set; }

    public int RecycleMode { get; set; }

    [Column("ReservedID")]
    public int? ReservedId { get; set; }

    public int Priority { get; set; }

    public bool AutoAck { get; set; }

    public bool AutoReset { get; set; }

    public bool AutoClose { get; set; }

    [Column("Folder_fk")]
    public int? FolderFk { get; set; }

    [Column("SegmentationProfile_fk")]
    public int? SegmentationProfileFk { get; set; }

    public int AutoGraphic { get; set; }

    /// <summary>
    /// The colours are nullable ints, so null stands for no colour set.
    /// </summary>
    public int? NewColor { get; set; }

    public int? AcknowledgedColor { get; set; }

    public int? ResettableColor { get; set; }

    public int? ClosableColor { get; set; }

    /// <summary>
    /// Internal setters stop callers outside this assembly from assigning the computed and
    /// row-version values, while EF still fills them when loading.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long CreateVersion { get; internal set; }

    [MaxLength(8)]
    [Timestamp]
    [Column("sqlversion", TypeName = "timestamp")]
    public byte[] SqlVersion { get; internal set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public System.DateTime ChangeDate { get; internal set; }

    public long ChangeFlags { get; internal set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; internal set; }

    public bool IsDeleted { get; set; }

    #endregion Properties

    #region Virtual properties (9)

    protected internal virtual ICollection<AlarmTypeLimit> AlarmTypeLimits { get; set; }

    protected internal virtual ICollection<AutoAction> AutoActions { get; set; }

    protected internal virtual ICollection<Term> Terms { get; set; }

    protected internal virtual ICollection<TermTemplateConfig> TermTemplateConfigs { get; set; }

    protected internal virtual ICollection<Alarm> Alarms { get; set; }

    public virtual AlarmQueue AlarmQueue { get; set; }

    public virtual AlarmQueue TestAlarmQueue { get; set; }

    public virtual Folder Folder { get; set; }

    public virtual SegmentationProfile SegmentationProfile { get; set; }

    #endregion Virtual properties

    /// <summary>
    /// Only the five collection navigations are initialized; the single references stay null until
    /// they are loaded or assigned.
    /// </summary>
    public AlarmType()
    {
        Alarms = new HashSet<Alarm>();
        AlarmTypeLimits = new HashSet<AlarmTypeLimit>();
        AutoActions = new HashSet<AutoAction>();
        Terms = new HashSet<Term>();
        TermTemplateConfigs = new HashSet<TermTemplateConfig>();
    }
}
