/*
 * Maps the DeviceFailover_Ping table, which holds a host name and an application name for one
 * device failover entry.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Last ping of a host and application for a device failover entry.
/// </summary>
[Table("DeviceFailover_Ping")]
public class DeviceFailover_Ping : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int DeviceFailover_fk { get; set; }

    /// <summary>
    /// StringLength(128) limits both HostName and AppName. Longer values fail validation and exceed
    /// the declared column size.
    /// </summary>
    [StringLength(128)]
    public string HostName { get; set; }

    [StringLength(128)]
    public string AppName { get; set; }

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

    /// <summary>
    /// Navigation back to the failover entry. It is the inverse side of the
    /// DeviceFailover.DeviceFailover_Ping collection.
    /// </summary>
    public virtual DeviceFailover DeviceFailover { get; set; }
}
