/*
 * Maps an access grant of an operator group to a view identified by the Guid ViewID. A grant has a
 * DetailID, an optional segmentation profile, an optional limiting term and a ToBeElevated flag.
 * The static NodeMethodViewId is not a column, because EF maps no static members; it holds the
 * ViewID value of node-method grants.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Access right of an operator group to a view, optionally limited.
/// </summary>
[Table("ProfileAccess")]
public class ProfileAccess : IKey, IMarkDeleted, IVersionable
{
    /// <summary>
    /// ViewID of the rows that grant access to node methods (commands).
    /// </summary>
    public static readonly Guid NodeMethodViewId = Solrovia.Unison.Abstractions.Client.GlobalID.NodeMethod;

    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int DetailID { get; set; }

    /// <summary>
    /// LimitTerm_fk and Profile_fk are nullable, so a grant need not name a limiting term or a
    /// profile; OperatorGroup_fk is always required.
    /// </summary>
    public int? LimitTerm_fk { get; set; }

    public int OperatorGroup_fk { get; set; }

    public int? Profile_fk { get; set; }

    public bool ToBeElevated { get; set; }

    public Guid ViewID { get; set; }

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

    public virtual OperatorGroup OperatorGroup { get; set; }
    public virtual SegmentationProfile SegmentationProfile { get; set; }
    public virtual Term Term { get; set; }
}
