/*
 * Holds the assignment of a segmentation profile to an operator group, together with an option
 * value that also has a localized text form for display and editing. Each of the two parent links
 * pairs a key field with a reference field, and the base foreign-key and reference helpers take
 * that pair. Clone builds a new row from the links and the option alone. Refresh merges values
 * from a freshly loaded copy column by column.
 */
namespace WELNETEC.DataAccessLayer
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using NeoLinq;
    using WELNETEC.Properties;
    using Solrovia.Unison.Abstractions.Enums;

    /// <summary>
    /// ResourceProfileOption and the two navigation properties lack DataMember, so serialization
    /// carries only Option and the raw keys.
    /// </summary>
    [DataContract()]
    public class OperatorGroupSegmentationProfile : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, Solrovia.Unison.Abstractions.Interfaces.IOperatorGroupSegmentationProfile
    {
        private long _createVersion;
        private bool _isDeleted;
        private int _operatorGroup_fk;
        private Solrovia.Unison.Abstractions.Enums.SegmentationProfileOption _option;
        private int _pk;
        private int _segmentationProfile_fk;
        private long _version;
        private OperatorGroup _operatorGroupRef;
        private SegmentationProfile _segmentationProfileRef;

        /// <summary>
        /// Sets nothing, so Option starts at the enum's zero value and both keys start at 0.
        /// </summary>
        public OperatorGroupSegmentationProfile()
        {
        }

        /// <summary>
        /// Maps the option to and from its localized resource text. Any text other than the
        /// Mandatory or NotActiveByDefault strings, including a differently cased or translated
        /// one, becomes Optional, and so does a null value.
        /// </summary>
        public string ResourceProfileOption
        {
            get
            {
                // Delegates to EnumExtension.ToResourceString, so the displayed text for each
                // option comes from that helper.
                return EnumExtension.ToResourceString(this.Option);
            }
            set
            {
                // The static string.Equals compares ordinally and case-sensitively, so a value
                // must match the resource text exactly to select Mandatory or NotActiveByDefault.
                if (string.Equals(value, Resources.SegmentationProfileOption_Mandatory))
                {
                    this.Option = Solrovia.Unison.Abstractions.Enums.SegmentationProfileOption.Mandatory;
                }
                else if (string.Equals(value, Resources.SegmentationProfileOption_NotActiveByDefault))
                {
                    this.Option = Solrovia.Unison.Abstractions.Enums.SegmentationProfileOption.NotActiveByDefault;
                }
                else
                {
                    // Every other input, null included, falls through to ActiveByDefault.
                    this.Option = Solrovia.Unison.Abstractions.Enums.SegmentationProfileOption.ActiveByDefault;
                }
            }
        }

        /// <summary>
        /// Copies the two references, the two keys and Option only. Pk, CreateVersion, Version and
        /// IsDeleted are not copied, so the copy has Pk 0, version 0 and IsDeleted false.
        /// </summary>
        public OperatorGroupSegmentationProfile Clone()
        {
            // Object initializers run in written order, so each reference is assigned before the
            // key that is paired with it.
            return new OperatorGroupSegmentationProfile()
            {
                OperatorGroup = OperatorGroup,
                SegmentationProfile = SegmentationProfile,

                OperatorGroup_fk = OperatorGroup_fk,
                SegmentationProfile_fk = SegmentationProfile_fk,
                Option = Option,
            };
        }

        /// <summary>
        /// Reads the raw key but writes through Pk, so identity changes take the same SetProperty
        /// path.
        /// </summary>
        protected override int EntityId
        {
            get
            {
                return this._pk;
            }
            set
            {
                this.Pk = value;
            }
        }

        /// <summary>
        /// Overwrites a column with fresh's value only when NeoCompare.Compare of the current value
        /// and original's value returns true. Under bAutoSyncOnly, only CreateVersion, Pk and
        /// Version are considered.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var original = (OperatorGroupSegmentationProfile)originalEntity;
            var fresh = (OperatorGroupSegmentationProfile)freshEntity;
            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
            {
                CreateVersion = fresh.CreateVersion;
            }

            // IsDeleted, both keys and Option are gated by bAutoSyncOnly, so an auto-sync-only
            // refresh never changes the profile link or its option.
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
            {
                IsDeleted = fresh.IsDeleted;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(OperatorGroup_fk, original.OperatorGroup_fk))
            {
                OperatorGroup_fk = fresh.OperatorGroup_fk;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(Option, original.Option))
            {
                Option = fresh.Option;
            }

            if (NeoCompare.Compare(Pk, original.Pk))
            {
                Pk = fresh.Pk;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(SegmentationProfile_fk, original.SegmentationProfile_fk))
            {
                SegmentationProfile_fk = fresh.SegmentationProfile_fk;
            }

            if (NeoCompare.Compare(Version, original.Version))
            {
                Version = fresh.Version;
            }
        }

        [DataMember()]
        public long CreateVersion
        {
            get
            {
                return this._createVersion;
            }
            private set
            {
                this.SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        [DataMember()]
        public bool IsDeleted
        {
            get
            {
                return this._isDeleted;
            }
            private set
            {
                this.SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember()]
        public int OperatorGroup_fk
        {
            get
            {
                return GetForeignKey<OperatorGroup>(ref _operatorGroup_fk, _operatorGroupRef);
            }
            set
            {
                SetForeignKey(ref _operatorGroup_fk, value, ref _operatorGroupRef, "OperatorGroup_fk");
            }
        }

        [DataMember()]
        public SegmentationProfileOption Option
        {
            get
            {
                return this._option;
            }
            set
            {
                this.SetProperty(ref _option, value, "Option");
            }
        }

        [DataMember()]
        public int Pk
        {
            get
            {
                return this._pk;
            }
            private set
            {
                this.SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember()]
        public int SegmentationProfile_fk
        {
            get
            {
                // Passes the reference field with the key, so the reported key may come from the
                // assigned SegmentationProfile object.
                return GetForeignKey<SegmentationProfile>(ref _segmentationProfile_fk, _segmentationProfileRef);
            }
            set
            {
                SetForeignKey(ref _segmentationProfile_fk, value, ref _segmentationProfileRef, "SegmentationProfile_fk");
            }
        }

        [DataMember()]
        public long Version
        {
            get
            {
                return this._version;
            }
            private set
            {
                this.SetProperty(ref _version, value, "Version");
            }
        }

        public OperatorGroup OperatorGroup
        {
            get
            {
                return GetReference<OperatorGroup>(ref _operatorGroupRef, _operatorGroup_fk);
            }
            set
            {
                SetReference(ref _operatorGroupRef, value, ref _operatorGroup_fk, "OperatorGroup");
            }
        }

        /// <summary>
        /// Not a DataMember; the profile object is never serialized, only SegmentationProfile_fk.
        /// </summary>
        public SegmentationProfile SegmentationProfile
        {
            get
            {
                return GetReference<SegmentationProfile>(ref _segmentationProfileRef, _segmentationProfile_fk);
            }
            set
            {
                SetReference(ref _segmentationProfileRef, value, ref _segmentationProfile_fk, "SegmentationProfile");
            }
        }
    }
}
