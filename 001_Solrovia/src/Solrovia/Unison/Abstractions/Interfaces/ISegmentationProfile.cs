/*
 * Declares a named segmentation profile with a description and a must-be-attended flag.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ISegmentationProfile : INamedEntity
    {
        string Description { get; set; }
        bool MustBeAttended { get; set; }
    }
}
