/*
 * Maps one AlarmAction row: a named action tied by int keys to an alarm, a node and a method, with
 * its parameters reachable through a collection the constructor starts empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

[Table("AlarmAction")]
public class AlarmAction : IKey
{
    #region Properties (18)

    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    [Required]
    [StringLength(512)]
    public string Name { get; set; }

    /// <summary>
    /// Alarm_fk, Node_fk and Method_fk use the column names as property names, so they need no
    /// Column attribute; they are non-nullable, so each action carries all three keys.
    /// </summary>
    public int Alarm_fk { get; set; }

    public int Node_fk { get; set; }

    public int Method_fk { get; set; }

    public int TriggerCode { get; set; }

    public int DelaySeconds { get; set; }

    public int ActionFlags { get; set; }

    public DateTime? ExecutedDate { get; set; }

    public int Priority { get; set; }

    public int AutoActionPK { get; set; }

    public bool IsDeleted { get; set; }

    public bool RequireConfirmation { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long CreateVersion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; set; }

    /// <summary>
    /// Here the row-version property is itself named sqlversion, so the Column attribute only sets
    /// the timestamp type.
    /// </summary>
    [MaxLength(8)]
    [Timestamp]
    [Column(TypeName = "timestamp")]
    public byte[] sqlversion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    #endregion Properties

    #region Virtual properties (4)

    public virtual Alarm Alarm { get; set; }

    public virtual Method Method { get; set; }

    public virtual Node Node { get; set; }

    public virtual ICollection<AlarmActionParam> AlarmActionParams { get; set; }

    #endregion Virtual properties

    public AlarmAction()
    {
        AlarmActionParams = new HashSet<AlarmActionParam>();
    }
}
