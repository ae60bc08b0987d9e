/*
 * Maps the state of one subscriber process: its app name, host name, last ping time and last
 * version, keyed to the subscriber. It has no IsDeleted or CreateVersion column and does not
 * implement IMarkDeleted.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Last ping and version of a subscriber process.
/// </summary>
[Table("Subscriber_State")]
public class Subscriber_State : IKey, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public string AppName { get; set; }

    public string HostName { get; set; }

    /// <summary>
    /// LastPing is a plain DateTime written by callers, not computed like ChangeDate.
    /// </summary>
    public DateTime LastPing { get; set; }

    public long LastVersion { get; set; }

    public int Subscriber_fk { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; set; }

    [MaxLength(8)]
    [Timestamp]
    [Column(TypeName = "timestamp")]
    public byte[] sqlversion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    public virtual Subscriber Subscriber { get; set; }
}
