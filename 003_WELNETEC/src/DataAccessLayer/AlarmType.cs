/*
 * Persisted alarm type record: name, description, instruction, priority, flags for automatic
 * acknowledge, reset and close, an AutoGraphic flag set, a recycle mode, optional colors and
 * optional links to a folder, a segmentation profile and a test queue, with a required link to its
 * main AlarmQueue. Each plain field is written through the base class's SetProperty with its
 * property name, each key through SetForeignKey together with the cached entity reference, and
 * each navigation is resolved through GetReference or GetCollection. Refresh merges a fresh copy
 * into this instance field by field, following the same rule as the other entities here.
 * ReservedID is what GetGlobalAlarmType matches to pick the alarm type reserved for a global role.
 */
using System;
using Solrovia.Unison.Abstractions.Enums;
using NeoLinq;
using Solrovia.Unison.Abstractions;
using Solrovia.Unison.Abstractions.Interfaces;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Only DataMember members are serialized; the entity references and child collections are left
    /// out.
    /// </summary>
    [DataContract]
    public class AlarmType : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IFolderObject, ISegmentedObject, INamedObject, IContextEntity, IDatabaseEntity, IDatastoreEntity, INamedEntity, IAlarmType
    {
        private string _description = string.Empty;
        private string _name = string.Empty;
        /// <summary>
        /// The four color fields are nullable, so a type may leave any of them unset; they are
        /// copied in Refresh like the other user fields.
        /// </summary>
        private int? _acknowledgedColor;
        /// <summary>
        /// A plain int, not int?, so every alarm type carries a main queue key, which is 0 until
        /// assigned.
        /// </summary>
        private int _alarmQueue_fk;
        private bool _autoAck;
        private bool _autoClose;
        /// <summary>
        /// Flag set tested with Support; several modes can be combined in one value.
        /// </summary>
        private AutoGraphicMode _autoGraphic;
        private bool _autoReset;
        private int? _closableColor;
        private long _createVersion;
        private bool _enabled;
        /// <summary>
        /// Nullable, so an alarm type may sit outside any folder; Folder then resolves from a null
        /// key.
        /// </summary>
        private int? _folder_fk;
        private string _instruction;
        private bool _isDeleted;
        private int? _newColor;
        private int _pk;
        private int _priority;
        private AlarmRecycleMode _recycleMode;
        /// <summary>
        /// Nullable number compared with GlobalAlarmType values by GetGlobalAlarmType; null means
        /// the type is not picked by that lookup.
        /// </summary>
        private int? _reservedID;
        private int? _resettableColor;
        private int? _segmentationProfile_fk;
        /// <summary>
        /// Optional second link to an AlarmQueue, separate from _alarmQueue_fk, which is why
        /// AlarmQueue exposes both AlarmTypes and TestAlarmQueueAlarmTypes.
        /// </summary>
        private int? _testAlarmQueue_fk;
        private long _version;
        /// <summary>
        /// Each cached reference below pairs with the key field of the same name and is passed with
        /// it to the key and reference helpers.
        /// </summary>
        private AlarmQueue _alarmQueueRef;
        private Folder _folderRef;
        private SegmentationProfile _segmentationProfileRef;
        private AlarmQueue _testAlarmQueueRef;

        public AlarmType()
        {
        }

        /// <summary>
        /// Returns true when AutoGraphic shares at least one set bit with eMode; for example
        /// AutoGraphic holding bits 0b101 with eMode 0b100 gives 0b100, above zero, so true, while
        /// eMode 0b010 gives 0, so false.
        /// </summary>
        public bool Support(AutoGraphicMode eMode)
        {
            // An eMode with no bits set always gives false, since the AND is then zero.
            return (AutoGraphic & eMode) > 0;
        }

        /// <summary>
        /// The entity id as defined in the data context
        /// </summary>
        protected override int EntityId
        {
            // Maps the base class's entity id onto Pk in both directions.
            get { return Pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Both arguments must be AlarmType instances or the casts throw InvalidCastException; each
        /// field takes the fresh value only when NeoCompare.Compare on this instance's value and
        /// the original's value returns true.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            AlarmType originalAlarmType = (AlarmType)originalEntity;
            AlarmType freshAlarmType = (AlarmType)freshEntity;

            // With bAutoSyncOnly true, every user field is skipped and only CreateVersion, Pk and
            // Version can change; with it false all twenty-two fields are checked.
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AcknowledgedColor, originalAlarmType.AcknowledgedColor))
                this.AcknowledgedColor = freshAlarmType.AcknowledgedColor;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AlarmQueue_fk, originalAlarmType.AlarmQueue_fk))
                this.AlarmQueue_fk = freshAlarmType.AlarmQueue_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AutoAck, originalAlarmType.AutoAck))
                this.AutoAck = freshAlarmType.AutoAck;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AutoClose, originalAlarmType.AutoClose))
                this.AutoClose = freshAlarmType.AutoClose;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AutoGraphic, originalAlarmType.AutoGraphic))
                this.AutoGraphic = freshAlarmType.AutoGraphic;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AutoReset, originalAlarmType.AutoReset))
                this.AutoReset = freshAlarmType.AutoReset;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.ClosableColor, originalAlarmType.ClosableColor))
                this.ClosableColor = freshAlarmType.ClosableColor;
            // CreateVersion, Pk and Version are checked without the bAutoSyncOnly guard, so they
            // follow the fresh entity in both modes.
            if (NeoCompare.Compare(this.CreateVersion, originalAlarmType.CreateVersion))
                this.CreateVersion = freshAlarmType.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Description, originalAlarmType.Description))
                this.Description = freshAlarmType.Description;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Enabled, originalAlarmType.Enabled))
                this.Enabled = freshAlarmType.Enabled;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Folder_fk, originalAlarmType.Folder_fk))
                this.Folder_fk = freshAlarmType.Folder_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Instruction, originalAlarmType.Instruction))
                this.Instruction = freshAlarmType.Instruction;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalAlarmType.IsDeleted))
                this.IsDeleted = freshAlarmType.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Name, originalAlarmType.Name))
                this.Name = freshAlarmType.Name;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.NewColor, originalAlarmType.NewColor))
                this.NewColor = freshAlarmType.NewColor;
            // Pk, IsDeleted and the version fields have private setters; Refresh, inside the
            // class, is where they get assigned here.
            if (NeoCompare.Compare(this.Pk, originalAlarmType.Pk))
                this.Pk = freshAlarmType.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Priority, originalAlarmType.Priority))
                this.Priority = freshAlarmType.Priority;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.RecycleMode, originalAlarmType.RecycleMode))
                this.RecycleMode = freshAlarmType.RecycleMode;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.ReservedID, originalAlarmType.ReservedID))
                this.ReservedID = freshAlarmType.ReservedID;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.ResettableColor, originalAlarmType.ResettableColor))
                this.ResettableColor = freshAlarmType.ResettableColor;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.SegmentationProfile_fk, originalAlarmType.SegmentationProfile_fk))
                this.SegmentationProfile_fk = freshAlarmType.SegmentationProfile_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.TestAlarmQueue_fk, originalAlarmType.TestAlarmQueue_fk))
                this.TestAlarmQueue_fk = freshAlarmType.TestAlarmQueue_fk;
            if (NeoCompare.Compare(this.Version, originalAlarmType.Version))
                this.Version = freshAlarmType.Version;
        }

        /// <summary>
        /// Nullable color properties pass their int? field to SetProperty&lt;int&gt; with the
        /// property name, as the other plain fields do with their own type.
        /// </summary>
        [DataMember]
        public int? AcknowledgedColor
        {
            get { return _acknowledgedColor; }
            set { SetProperty<int>(ref _acknowledgedColor, value, "AcknowledgedColor"); }
        }

        /// <summary>
        /// The key is read and written through the foreign-key helpers together with
        /// _alarmQueueRef, not from the field alone.
        /// </summary>
        [DataMember]
        public int AlarmQueue_fk
        {
            get { return GetForeignKey<AlarmQueue>(ref _alarmQueue_fk, _alarmQueueRef); }
            set { SetForeignKey<AlarmQueue>(ref _alarmQueue_fk, value, ref _alarmQueueRef, "AlarmQueue_fk"); }
        }

        [DataMember]
        public bool AutoAck
        {
            get { return _autoAck; }
            set { SetProperty<bool>(ref _autoAck, value, "AutoAck"); }
        }

        [DataMember]
        public bool AutoClose
        {
            get { return _autoClose; }
            set { SetProperty<bool>(ref _autoClose, value, "AutoClose"); }
        }

        /// <summary>
        /// Stored as the enum flag type; Support reads it for bit tests.
        /// </summary>
        [DataMember]
        public AutoGraphicMode AutoGraphic
        {
            get { return _autoGraphic; }
            set { SetProperty<AutoGraphicMode>(ref _autoGraphic, value, "AutoGraphic"); }
        }

        [DataMember]
        public bool AutoReset
        {
            get { return _autoReset; }
            set { SetProperty<bool>(ref _autoReset, value, "AutoReset"); }
        }

        [DataMember]
        public int? ClosableColor
        {
            get { return _closableColor; }
            set { SetProperty<int>(ref _closableColor, value, "ClosableColor"); }
        }

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public string Description
        {
            get { return _description; }
            set { SetProperty<string>(ref _description, value, "Description"); }
        }

        [DataMember]
        public bool Enabled
        {
            get { return _enabled; }
            set { SetProperty<bool>(ref _enabled, value, "Enabled"); }
        }

        /// <summary>
        /// Nullable key, so clearing the folder means assigning null here or through Folder.
        /// </summary>
        [DataMember]
        public int? Folder_fk
        {
            get { return GetForeignKey<Folder>(ref _folder_fk, _folderRef); }
            set { SetForeignKey<Folder>(ref _folder_fk, value, ref _folderRef, "Folder_fk"); }
        }

        [DataMember]
        public string Instruction
        {
            get { return _instruction; }
            set { SetProperty<string>(ref _instruction, value, "Instruction"); }
        }

        /// <summary>
        /// Private setter: outside code cannot change IsDeleted; within this file only Refresh
        /// assigns it.
        /// </summary>
        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
        }

        /// <summary>
        /// Name starts as an empty string, as does Description, while Instruction has no
        /// initializer and starts as null.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { SetProperty<string>(ref _name, value, "Name"); }
        }

        [DataMember]
        public int? NewColor
        {
            get { return _newColor; }
            set { SetProperty<int>(ref _newColor, value, "NewColor"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty<int>(ref _pk, value, "Pk"); }
        }

        [DataMember]
        public int Priority
        {
            get { return _priority; }
            set { SetProperty<int>(ref _priority, value, "Priority"); }
        }

        [DataMember]
        public AlarmRecycleMode RecycleMode
        {
            get { return _recycleMode; }
            set { SetProperty<AlarmRecycleMode>(ref _recycleMode, value, "RecycleMode"); }
        }

        /// <summary>
        /// Public setter, so any code holding the entity can change which global role, if any,
        /// GetGlobalAlarmType finds it under.
        /// </summary>
        [DataMember]
        public int? ReservedID
        {
            get { return _reservedID; }
            set { SetProperty<int>(ref _reservedID, value, "ReservedID"); }
        }

        [DataMember]
        public int? ResettableColor
        {
            get { return _resettableColor; }
            set { SetProperty<int>(ref _resettableColor, value, "ResettableColor"); }
        }

        /// <summary>
        /// Optional link to a SegmentationProfile, read and written through the foreign-key helpers
        /// with _segmentationProfileRef.
        /// </summary>
        [DataMember]
        public int? SegmentationProfile_fk
        {
            get { return GetForeignKey<SegmentationProfile>(ref _segmentationProfile_fk, _segmentationProfileRef); }
            set { SetForeignKey<SegmentationProfile>(ref _segmentationProfile_fk, value, ref _segmentationProfileRef, "SegmentationProfile_fk"); }
        }

        /// <summary>
        /// Optional link to a second AlarmQueue, kept apart from AlarmQueue_fk.
        /// </summary>
        [DataMember]
        public int? TestAlarmQueue_fk
        {
            get { return GetForeignKey<AlarmQueue>(ref _testAlarmQueue_fk, _testAlarmQueueRef); }
            set { SetForeignKey<AlarmQueue>(ref _testAlarmQueue_fk, value, ref _testAlarmQueueRef, "TestAlarmQueue_fk"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty<long>(ref _version, value, "Version"); }
        }

        /// <summary>
        /// Alarm rows whose AlarmType_fk points at this type, obtained from GetCollection on each
        /// read and kept out of serialization.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<Alarm> Alarms
        {
            get { return GetCollection<Alarm>(o => o.AlarmType_fk); }
        }

        /// <summary>
        /// Resolves the main queue from _alarmQueueRef and _alarmQueue_fk; the setter passes both
        /// by ref, so SetReference can update the key with the reference.
        /// </summary>
        public AlarmQueue AlarmQueue
        {
            get { return GetReference<AlarmQueue>(ref _alarmQueueRef, _alarmQueue_fk); }
            set { SetReference<AlarmQueue>(ref _alarmQueueRef, value, ref _alarmQueue_fk, "AlarmQueue"); }
        }

        /// <summary>
        /// Resolves the optional Folder from _folderRef and the nullable _folder_fk.
        /// </summary>
        public Folder Folder
        {
            get { return GetReference<Folder>(ref _folderRef, _folder_fk); }
            set { SetReference<Folder>(ref _folderRef, value, ref _folder_fk, "Folder"); }
        }

        /// <summary>
        /// Resolves the optional SegmentationProfile from its cached reference and nullable key.
        /// </summary>
        public SegmentationProfile SegmentationProfile
        {
            get { return GetReference<SegmentationProfile>(ref _segmentationProfileRef, _segmentationProfile_fk); }
            set { SetReference<SegmentationProfile>(ref _segmentationProfileRef, value, ref _segmentationProfile_fk, "SegmentationProfile"); }
        }

        /// <summary>
        /// Resolves the optional test queue; it can point at the same AlarmQueue as AlarmQueue or
        /// at another one.
        /// </summary>
        public AlarmQueue TestAlarmQueue
        {
            get { return GetReference<AlarmQueue>(ref _testAlarmQueueRef, _testAlarmQueue_fk); }
            set { SetReference<AlarmQueue>(ref _testAlarmQueueRef, value, ref _testAlarmQueue_fk, "TestAlarmQueue"); }
        }

        /// <summary>
        /// Limit rows whose AlarmType_fk points at this type.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AlarmTypeLimit> AlarmTypeLimits
        {
            get { return GetCollection<AlarmTypeLimit>(o => o.AlarmType_fk); }
        }

        /// <summary>
        /// Area-of-responsibility expressions keyed to this type; AreaOfResponsibility exposes the
        /// same rows through AreaOfResponsibility_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityExpression> AreaOfResponsibilityExpressions
        {
            get { return GetCollection<AreaOfResponsibilityExpression>(o => o.AlarmType_fk); }
        }

        /// <summary>
        /// Filter-to-alarm-type rows for this type; AreaOfResponsibility reaches the same table
        /// through AreaOfResponsibility_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityFilterAlarmType> AreaOfResponsibilityFilterAlarmTypes
        {
            get { return GetCollection<AreaOfResponsibilityFilterAlarmType>(o => o.AlarmType_fk); }
        }

        /// <summary>
        /// AutoAction rows keyed to this type through AlarmType_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AutoAction> AutoActions
        {
            get { return GetCollection<AutoAction>(o => o.AlarmType_fk); }
        }

        /// <summary>
        /// Term rows keyed to this type through AlarmType_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<Term> Terms
        {
            get { return GetCollection<Term>(o => o.AlarmType_fk); }
        }

        /// <summary>
        /// TermTemplateConfig rows keyed to this type through AlarmType_fk; like the other
        /// collections it is rebuilt from GetCollection on each read.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<TermTemplateConfig> TermTemplateConfigs
        {
            get { return GetCollection<TermTemplateConfig>(o => o.AlarmType_fk); }
        }
    }
}
