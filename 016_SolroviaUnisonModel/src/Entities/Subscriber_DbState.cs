/*
 * Maps the last version that a subscriber read from one database server, held in LastVersion. It
 * has the shared deleted flag, computed versions, timestamp and change columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Last version a subscriber read from a database server.
/// </summary>
[Table("Subscriber_DbState")]
public class Subscriber_DbState : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int DatabaseServer_fk { get; set; }

    /// <summary>
    /// LastVersion is written by callers; the computed Version and CreateVersion columns are read
    /// back from the database and never sent to it.
    /// </summary>
    public long LastVersion { get; set; }

    public int Subscriber_fk { get; set; }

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
    /// Navigations to both ends of the subscriber–server pair; the two keys above hold the same
    /// links as integers.
    /// </summary>
    public virtual DatabaseServer DatabaseServer { get; set; }
    public virtual Subscriber Subscriber { get; set; }
}
