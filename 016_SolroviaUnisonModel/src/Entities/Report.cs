/*
 * Maps a saved report: its name, enabled flag and XML definition in XmlData. A report can
 * optionally sit in a folder and can optionally be tied to a segmentation profile, a view Guid and
 * a ReservedID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Saved report definition (XML).
/// </summary>
[Table("Report")]
public class Report : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public bool Enabled { get; set; }

    public int? Folder_fk { get; set; }

    public string Name { get; set; }

    public int? ReservedID { get; set; }

    public int? SegmentationProfile_fk { get; set; }

    /// <summary>
    /// ViewID is nullable here, unlike in SearchQuery and ProfileAccess, so a report need not
    /// belong to a view.
    /// </summary>
    public Guid? ViewID { get; set; }

    /// <summary>
    /// XmlData is a plain string, and nothing in this class parses or checks it.
    /// </summary>
    public string XmlData { get; set; }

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

    public virtual Folder Folder { get; set; }
    public virtual SegmentationProfile SegmentationProfile { get; set; }
}
