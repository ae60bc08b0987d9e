/*
 * Maps the ClientRole table: a saved client layout with a Guid, a name, XML data and screenshot
 * bytes. It may be owned by an operator and may be tied to a segmentation profile.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Saved client layout, private to an operator or shared by a profile.
/// </summary>
[Table("ClientRole")]
public class ClientRole : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public Guid ClientID { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// A nullable key makes the relationship optional, and null means no owning operator.
    /// SegmentationProfile_fk below works the same way.
    /// </summary>
    public int? Operator_fk { get; set; }

    /// <summary>
    /// Raw bytes with no length limit declared here.
    /// </summary>
    public byte[] ScreenShot { get; set; }

    public int? SegmentationProfile_fk { get; set; }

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

    public virtual Operator Operator { get; set; }
    public virtual SegmentationProfile SegmentationProfile { get; set; }
}
