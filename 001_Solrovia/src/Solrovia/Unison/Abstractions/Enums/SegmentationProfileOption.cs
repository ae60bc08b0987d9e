/*
 * Numbers how a segmentation profile is applied: mandatory, active by default or not active by
 * default.
 */
using Solrovia.Unison.Abstractions;

namespace Solrovia.Unison.Abstractions.Enums
{
    public enum SegmentationProfileOption
    {
        /// <summary>
        /// Each ResourceTextValue key is the type name, an underscore and the member name.
        /// </summary>
        [ResourceTextValue("SegmentationProfileOption_Mandatory")]
        Mandatory = 0,
        [ResourceTextValue("SegmentationProfileOption_ActiveByDefault")]
        ActiveByDefault = 1,
        [ResourceTextValue("SegmentationProfileOption_NotActiveByDefault")]
        NotActiveByDefault = 2
    }
}
