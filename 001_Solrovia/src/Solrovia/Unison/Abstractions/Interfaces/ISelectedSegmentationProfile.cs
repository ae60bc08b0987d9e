/*
 * Declares a datastore entity for a selected segmentation profile, flagged as elevated or not.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ISelectedSegmentationProfile : IDatastoreEntity
    {
        bool IsElevated { get; set; }
    }
}
