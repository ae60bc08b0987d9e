/*
 * Treats SegmentationProfile instances as equal when their Pk values hash alike, so hashed
 * collections using this comparer keep one profile per Pk.
 */
using System.Collections.Generic;

namespace WELNETEC.DataAccessLayer
{
    public class SegmentationProfileComparerByPkComparer : IEqualityComparer<SegmentationProfile>
    {
        public SegmentationProfileComparerByPkComparer()
        {
        }

        public bool Equals(SegmentationProfile x, SegmentationProfile y)
        {
            return GetHashCode(x) == GetHashCode(y);
        }

        public int GetHashCode(SegmentationProfile obj)
        {
            // A null profile throws here when Pk is read.
            return obj.Pk.GetHashCode();
        }
    }
}
