/*
 * Maps the sync version that a subscriber took from one database server. It implements IKey and
 * IVersionable but not IMarkDeleted, and it has no IsDeleted or CreateVersion column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Database snapshot version taken by a subscriber.
/// </summary>
[Table("Subscriber_DbSnapshot")]
public class Subscriber_DbSnapshot : IKey, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int DatabaseServer_fk { get; set; }

    public int Subscriber_fk { get; set; }

    /// <summary>
    /// SyncVersion is set by callers, whereas the Version column beside it is computed by the
    /// database.
    /// </summary>
    public long SyncVersion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; set; }

    [MaxLength(8)]
    [Timestamp]
    [Column(TypeName = "timestamp")]
    public byte[] sqlversion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    public virtual DatabaseServer DatabaseServer { get; set; }
    public virtual Subscriber Subscriber { get; set; }
}
