/*
 * Maps one AlarmQueue row, which belongs to a node and holds an audio file name and a play type.
 * It also exposes the alarms and alarm types that refer to the queue.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

[Table("AlarmQueue")]
public class AlarmQueue : IKey, IVersionable, IMarkDeleted
{
    #region Properties (11)

    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int Node_fk { get; set; }

    /// <summary>
    /// AudioData is neither stored in the table nor written by Newtonsoft.Json serialization, so it
    /// carries audio bytes only in memory.
    /// </summary>
    [NotMapped]
    [JsonIgnore]
    public byte[] AudioData { get; set; }

    [Required]
    [StringLength(512)]
    public string AudioFileName { get; set; }

    public int PlayType { get; set; }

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
    public System.DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    #endregion Properties

    #region Virtual properties (4)

    /// <summary>
    /// There are two AlarmType collections because AlarmType refers to a queue twice, through
    /// AlarmQueue and TestAlarmQueue; protected internal keeps them out of the public surface.
    /// </summary>
    protected internal virtual ICollection<AlarmType> AlarmTypes { get; set; }

    protected internal virtual ICollection<AlarmType> AlarmTypes1 { get; set; }

    protected internal virtual ICollection<Alarm> Alarms { get; set; }

    public virtual Node Node { get; set; }

    #endregion Virtual properties

    public AlarmQueue()
    {
        Alarms = new HashSet<Alarm>();
        AlarmTypes = new HashSet<AlarmType>();
        AlarmTypes1 = new HashSet<AlarmType>();
    }
}
