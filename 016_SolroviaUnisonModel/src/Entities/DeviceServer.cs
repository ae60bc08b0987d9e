/*
 * Maps the DeviceServer table: a node that can host devices, with a default flag, a timeout in
 * seconds and the failover entries that name it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Driver server node that can host devices.
/// </summary>
[Table("DeviceServer")]
public class DeviceServer : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public bool IsDefault { get; set; }

    public int Node_fk { get; set; }

    /// <summary>
    /// A whole number of seconds, so 30 means a 30-second timeout. Nothing here rejects zero or
    /// negative values.
    /// </summary>
    public int TimeoutSeconds { get; set; }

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

    public virtual Node Node { get; set; }

    public virtual ICollection<DeviceFailover> DeviceFailovers { get; set; }

    /// <summary>
    /// Starts DeviceFailovers as an empty HashSet, so it is never null after construction.
    /// </summary>
    public DeviceServer()
    {
        DeviceFailovers = new HashSet<DeviceFailover>();
    }
}
