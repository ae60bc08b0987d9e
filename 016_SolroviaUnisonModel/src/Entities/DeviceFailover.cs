/*
 * Maps the DeviceFailover table. Each row pairs a device with a device server that may run it and
 * carries a priority, an enabled flag, an auto-fail-back flag and a set of ping records.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Device server that may run a device, by priority.
/// </summary>
[Table("DeviceFailover")]
public class DeviceFailover : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public bool AutoFailBack { get; set; }

    public int Device_fk { get; set; }

    public int DeviceServer_fk { get; set; }

    public bool Enabled { get; set; }

    /// <summary>
    /// Plain int with no declared range, and this class does not say whether lower or higher values
    /// come first.
    /// </summary>
    public int Priority { get; set; }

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

    public virtual Device Device { get; set; }
    public virtual DeviceServer DeviceServer { get; set; }

    public virtual ICollection<DeviceFailover_Ping> DeviceFailover_Ping { get; set; }

    /// <summary>
    /// Creates the ping collection, so it is never null on a new entry. Note that the property and
    /// its element type share the name DeviceFailover_Ping.
    /// </summary>
    public DeviceFailover()
    {
        DeviceFailover_Ping = new HashSet<DeviceFailover_Ping>();
    }
}
