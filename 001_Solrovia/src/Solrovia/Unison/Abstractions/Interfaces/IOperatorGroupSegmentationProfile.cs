using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Chooses which segmentation profile restricts the persons an operator group can see; holds
    /// only the option, with no other state.
    /// </summary>
    public interface IOperatorGroupSegmentationProfile : IDatastoreEntity
    {
        /// <summary>
        /// Specifies which Segmentation Profile will be used to restrict Persons as a result
        /// of using this Profile.
        /// </summary>
        SegmentationProfileOption Option { get; set; }
    }
}
