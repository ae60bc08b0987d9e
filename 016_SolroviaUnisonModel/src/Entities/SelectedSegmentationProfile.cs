/*
 * Maps one subscriber's choice of one segmentation profile. The row has an IsElevated flag, keys
 * and navigations to both rows, and the shared deleted, version and change columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Segmentation profile selected by a subscriber.
/// </summary>
[Table("SelectedSegmentationProfile")]
public class SelectedSegmentationProfile : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    /// <summary>
    /// IsElevated is stored per selection row, so the same profile can be selected elevated by one
    /// subscriber and not elevated by another.
    /// </summary>
    public bool IsElevated { get; set; }

    public int SegmentationProfile_fk { get; set; }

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

    public virtual SegmentationProfile SegmentationProfile { get; set; }
    public virtual Subscriber Subscriber { get; set; }
}
