/*
 * Maps the DeviceTypeResource table: a named file stored as bytes for a device type, with a
 * checksum string and an int of flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// File stored for a device type, with its checksum.
/// </summary>
[Table("DeviceTypeResource")]
public class DeviceTypeResource : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    /// <summary>
    /// Held as text next to FileData. This class neither computes nor verifies it, so keeping the
    /// two in step is up to whoever sets them.
    /// </summary>
    public string Checksum { get; set; }

    public int DeviceType_fk { get; set; }

    /// <summary>
    /// The whole file content as a byte array, with no declared size limit.
    /// </summary>
    public byte[] FileData { get; set; }

    public int Flags { get; set; }

    public string Name { get; set; }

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

    public virtual DeviceType DeviceType { get; set; }
}
