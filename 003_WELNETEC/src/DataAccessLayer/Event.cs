/*
 * Entity for an event row that belongs to one device type and refers to an icon, with flags, ids,
 * priority, name, version counters and a deleted flag. Every data property is written through
 * base-class helpers that receive the property name. Each foreign key field is paired with a
 * cached reference field, and the key, reference and collection helpers keep the two in step.
 * Refresh merges values from a fresh copy of the row into this instance. The collection properties
 * return related rows that point back to this event by foreign key.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class Event : WelnetecEntity, INamedObject, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, IEvent
    {
        private long _createVersion;
        private int _defaultValue;
        private string _designerGroup = string.Empty;
        private int _deviceType_fk;
        private EventFlags _eventFlags;
        private int _eventGlobalType;
        private int _eventID;
        private int _icon_fk;
        private bool _isDeleted;
        private int _modePriority;
        private string _name = string.Empty;
        private int _pk;
        private long _version;
        /// <summary>
        /// Cached DeviceType object that goes with _deviceType_fk; both are read and written
        /// together through GetForeignKey/SetForeignKey and GetReference/SetReference.
        /// </summary>
        private DeviceType _deviceTypeRef;
        private Icon _iconRef;

        /// <summary>
        /// True when at least one bit of eFlags is also set on this event; passing two flags
        /// returns true if either one is set, and passing no bits always returns false.
        /// </summary>
        public bool Support(EventFlags eFlags)
        {
            return (this.EventFlags & eFlags) > 0;
        }

        /// <summary>
        /// Shows the event as its Name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Gives the base class this entity's key through Pk.
        /// </summary>
        protected override int EntityId
        {
            get => Pk;
            set => Pk = value;
        }

        /// <summary>
        /// Copies each property from freshEntity when NeoCompare.Compare of the current value and
        /// originalEntity's value holds. With bAutoSyncOnly true, only CreateVersion, Pk and
        /// Version are considered and all other fields stay as they are. Both arguments must be
        /// Event instances or the casts throw InvalidCastException.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            Event pOriginal = (Event)originalEntity;
            Event pFresh = (Event)freshEntity;

            if (NeoCompare.Compare(CreateVersion, pOriginal.CreateVersion)) this.CreateVersion = pFresh.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(DefaultValue, pOriginal.DefaultValue)) this.DefaultValue = pFresh.DefaultValue;
            if (!bAutoSyncOnly && NeoCompare.Compare(DesignerGroup, pOriginal.DesignerGroup)) this.DesignerGroup = pFresh.DesignerGroup;
            if (!bAutoSyncOnly && NeoCompare.Compare(DeviceType_fk, pOriginal.DeviceType_fk)) this.DeviceType_fk = pFresh.DeviceType_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(EventFlags, pOriginal.EventFlags)) this.EventFlags = pFresh.EventFlags;
            if (!bAutoSyncOnly && NeoCompare.Compare(EventGlobalType, pOriginal.EventGlobalType)) this.EventGlobalType = pFresh.EventGlobalType;
            if (!bAutoSyncOnly && NeoCompare.Compare(EventID, pOriginal.EventID)) this.EventID = pFresh.EventID;
            if (!bAutoSyncOnly && NeoCompare.Compare(Icon_fk, pOriginal.Icon_fk)) this.Icon_fk = pFresh.Icon_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, pOriginal.IsDeleted)) this.IsDeleted = pFresh.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(ModePriority, pOriginal.ModePriority)) this.ModePriority = pFresh.ModePriority;
            if (!bAutoSyncOnly && NeoCompare.Compare(Name, pOriginal.Name)) this.Name = pFresh.Name;
            if (NeoCompare.Compare(Pk, pOriginal.Pk)) this.Pk = pFresh.Pk;
            if (NeoCompare.Compare(Version, pOriginal.Version)) this.Version = pFresh.Version;
        }

        /// <summary>
        /// The setter is private, so within this class only Refresh assigns it; IsDeleted, Pk and
        /// Version work the same way.
        /// </summary>
        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public int DefaultValue
        {
            get { return _defaultValue; }
            set { SetProperty(ref _defaultValue, value, "DefaultValue"); }
        }

        [DataMember]
        public string DesignerGroup
        {
            get { return _designerGroup; }
            set { SetProperty(ref _designerGroup, value, "DesignerGroup"); }
        }

        /// <summary>
        /// The getter asks GetForeignKey for the key together with the cached reference, and the
        /// setter updates both fields through SetForeignKey.
        /// </summary>
        [DataMember]
        public int DeviceType_fk
        {
            get { return GetForeignKey<DeviceType>(ref _deviceType_fk, _deviceTypeRef); }
            set { SetForeignKey<DeviceType>(ref _deviceType_fk, value, ref _deviceTypeRef, "DeviceType_fk"); }
        }

        [DataMember]
        public EventFlags EventFlags
        {
            get { return _eventFlags; }
            set { SetProperty(ref _eventFlags, value, "EventFlags"); }
        }

        [DataMember]
        public int EventGlobalType
        {
            get { return _eventGlobalType; }
            set { SetProperty(ref _eventGlobalType, value, "EventGlobalType"); }
        }

        [DataMember]
        public int EventID
        {
            get { return _eventID; }
            set { SetProperty(ref _eventID, value, "EventID"); }
        }

        /// <summary>
        /// Icon key kept in step with _iconRef, the same way as DeviceType_fk.
        /// </summary>
        [DataMember]
        public int Icon_fk
        {
            get { return GetForeignKey<Icon>(ref _icon_fk, _iconRef); }
            set { SetForeignKey<Icon>(ref _icon_fk, value, ref _iconRef, "Icon_fk"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
        }

        [DataMember]
        public int ModePriority
        {
            get { return _modePriority; }
            set { SetProperty(ref _modePriority, value, "ModePriority"); }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, "Name"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty(ref _pk, value, "Pk"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty(ref _version, value, "Version"); }
        }

        /// <summary>
        /// Navigation property for the same relation as DeviceType_fk; setting it also updates
        /// _deviceType_fk.
        /// </summary>
        public DeviceType DeviceType
        {
            get { return GetReference<DeviceType>(ref _deviceTypeRef, _deviceType_fk); }
            set { SetReference<DeviceType>(ref _deviceTypeRef, value, ref _deviceType_fk, "DeviceType"); }
        }

        public Icon Icon
        {
            get { return GetReference<Icon>(ref _iconRef, _icon_fk); }
            set { SetReference<Icon>(ref _iconRef, value, ref _icon_fk, "Icon"); }
        }

        /// <summary>
        /// IgnoreDataMember keeps the related collections out of data contract serialization; each
        /// one selects rows whose Event_fk points at this event.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<EventValueDesc> EventValueDescs
        {
            get { return GetCollection<EventValueDesc>(o => o.Event_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<NodeTypeEvent> NodeTypeEvents
        {
            get { return GetCollection<NodeTypeEvent>(o => o.Event_fk); }
        }

        /// <summary>
        /// Selects node type methods through ControlEvent_fk instead of Event_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<NodeTypeMethod> ControlEventNodeTypeMethods
        {
            get { return GetCollection<NodeTypeMethod>(o => o.ControlEvent_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Term> Terms
        {
            get { return GetCollection<Term>(o => o.Event_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Term_State> Term_States
        {
            get { return GetCollection<Term_State>(o => o.Event_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<TermTemplateConfig> TermTemplateConfigs
        {
            get { return GetCollection<TermTemplateConfig>(o => o.Event_fk); }
        }
    }
}
