/*
 * A named object with an optional segmentation profile, because the profile foreign key is
 * nullable.
 */
using System.Linq.Expressions;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    public interface ISegmentedObject : INamedObject
    {
        int? SegmentationProfile_fk { get; set; }
        SegmentationProfile SegmentationProfile { get; set; }
    }
}
