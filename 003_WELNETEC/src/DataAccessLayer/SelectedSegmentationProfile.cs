/*
 * Entity row linking a subscriber to a segmentation profile, with an elevation flag, a soft-delete
 * flag and two version counters, all exposed as data-contract members. Scalar writes go through
 * SetProperty with the property name. Each foreign key shares its key field and cached reference
 * field with a navigation property, so writing either side hands both fields to the base helpers.
 * Refresh merges a freshly loaded copy into this instance, and a static comparer treats two rows
 * as equal when they link the same subscriber and profile.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Interfaces;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class SelectedSegmentationProfile : WelnetecEntity, ISelectedSegmentationProfile
    {
        private long _createVersion;
        private bool _isDeleted;
        private bool _isElevated;
        private int _pk;
        private int _segmentationProfile_fk;
        private int _subscriber_fk;
        private long _version;
        private SegmentationProfile _segmentationProfileRef;
        private Subscriber _subscriberRef;
        /// <summary>
        /// Shared comparer for sets and dictionaries; it ignores Pk, versions and flags, so two
        /// rows with different Pk values but the same subscriber and profile count as duplicates.
        /// </summary>
        public static IEqualityComparer<SelectedSegmentationProfile> SelectedSegmentationProfileComparer
        {
            get
            {
                return SelectedSegmentationProfileComparerInstance;
            }
        }
        private static readonly IEqualityComparer<SelectedSegmentationProfile> SelectedSegmentationProfileComparerInstance = new SelectedSegmentationProfileEqualityComparer();
        private sealed class SelectedSegmentationProfileEqualityComparer : IEqualityComparer<SelectedSegmentationProfile>
        {
            public bool Equals(SelectedSegmentationProfile x, SelectedSegmentationProfile y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                // The exact runtime type must match, so a derived instance never equals a base
                // instance even when the keys agree.
                if (x.GetType() != y.GetType()) return false;
                // Reads the raw key fields rather than the Subscriber_fk and
                // SegmentationProfile_fk properties, so the comparison never goes through
                // GetForeignKey.
                return x._subscriber_fk == y._subscriber_fk && x._segmentationProfile_fk == y._segmentationProfile_fk;
            }
            public int GetHashCode(SelectedSegmentationProfile obj)
            {
                unchecked
                {
                    // unchecked lets the multiply wrap instead of throwing in a checked build;
                    // e.g. subscriber 2 and profile 5 give 794 ^ 5 = 799.
                    return (obj._subscriber_fk * 397) ^ obj._segmentationProfile_fk.GetHashCode();
                }
            }
        }
        /// <summary>
        /// The getter reads the field directly, but the setter goes through Pk, so a key assigned
        /// by the base class is written with the same SetProperty call as any other change.
        /// </summary>
        protected override int EntityId
        {
            get
            {
                return _pk;
            }
            set
            {
                Pk = value;
            }
        }
        /// <summary>
        /// A field takes the fresh value only when NeoCompare.Compare holds between the current
        /// value and the value in original. With bAutoSyncOnly set, only CreateVersion, Pk and
        /// Version are considered, and IsDeleted, IsElevated and both foreign keys are left
        /// unchanged.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var original = (SelectedSegmentationProfile)originalEntity;
            var fresh = (SelectedSegmentationProfile)freshEntity;
            
            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
            {
                CreateVersion = fresh.CreateVersion;
            }
            
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
            {
                IsDeleted = fresh.IsDeleted;
            }
            
            if (!bAutoSyncOnly && NeoCompare.Compare(IsElevated, original.IsElevated))
            {
                IsElevated = fresh.IsElevated;
            }
            
            if (NeoCompare.Compare(Pk, original.Pk))
            {
                Pk = fresh.Pk;
            }
            
            if (!bAutoSyncOnly && NeoCompare.Compare(SegmentationProfile_fk, original.SegmentationProfile_fk))
            {
                SegmentationProfile_fk = fresh.SegmentationProfile_fk;
            }
            
            if (!bAutoSyncOnly && NeoCompare.Compare(Subscriber_fk, original.Subscriber_fk))
            {
                Subscriber_fk = fresh.Subscriber_fk;
            }
            
            if (NeoCompare.Compare(Version, original.Version))
            {
                Version = fresh.Version;
            }
        }
        /// <summary>
        /// CreateVersion, IsDeleted, Pk and Version have private setters, so from outside this
        /// class they change only through Refresh, EntityId or deserialization.
        /// </summary>
        [DataMember]
        public long CreateVersion
        {
            get
            {
                return _createVersion;
            }
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }
        [DataMember]
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }
        [DataMember]
        public bool IsElevated
        {
            get
            {
                return _isElevated;
            }
            // Unlike the other scalar members, IsElevated has a public setter, so callers can
            // change it directly.
            set
            {
                SetProperty(ref _isElevated, value, "IsElevated");
            }
        }
        [DataMember]
        public int Pk
        {
            get
            {
                return _pk;
            }
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }
        /// <summary>
        /// Both accessors pass the key field and the cached reference to the base helpers, because
        /// the SegmentationProfile property works on the same two fields.
        /// </summary>
        [DataMember]
        public int SegmentationProfile_fk
        {
            get
            {
                return GetForeignKey(ref _segmentationProfile_fk, _segmentationProfileRef);
            }
            set
            {
                SetForeignKey(ref _segmentationProfile_fk, value, ref _segmentationProfileRef, "SegmentationProfile_fk");
            }
        }
        [DataMember]
        public int Subscriber_fk
        {
            get
            {
                return GetForeignKey(ref _subscriber_fk, _subscriberRef);
            }
            set
            {
                SetForeignKey(ref _subscriber_fk, value, ref _subscriberRef, "Subscriber_fk");
            }
        }
        [DataMember]
        public long Version
        {
            get
            {
                return _version;
            }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }
        /// <summary>
        /// Has no DataMember attribute, so the referenced object stays out of the data contract and
        /// only SegmentationProfile_fk travels with a serialized row.
        /// </summary>
        public SegmentationProfile SegmentationProfile
        {
            get
            {
                return GetReference(ref _segmentationProfileRef, _segmentationProfile_fk);
            }
            set
            {
                SetReference(ref _segmentationProfileRef, value, ref _segmentationProfile_fk, "SegmentationProfile");
            }
        }
        /// <summary>
        /// Same pairing as SegmentationProfile, over _subscriberRef and _subscriber_fk, and
        /// likewise outside the data contract.
        /// </summary>
        public Subscriber Subscriber
        {
            get
            {
                return GetReference(ref _subscriberRef, _subscriber_fk);
            }
            set
            {
                SetReference(ref _subscriberRef, value, ref _subscriber_fk, "Subscriber");
            }
        }
    }
}
