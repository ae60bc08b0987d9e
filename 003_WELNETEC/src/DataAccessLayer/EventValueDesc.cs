/*
 * Represents one named integer value attached to an Event, optionally paired with an Icon, as a
 * serializable entity on the WelnetecEntity base. The two links are each kept as a key field plus
 * a cached reference field. The _fk properties and the Event and Icon navigation properties pass
 * the same pair to the base helpers, so setting one side goes through the same state. Refresh
 * copies values from a fresh copy of the entity when they compare true against the original copy.
 * The version, key and deletion properties have private setters, so outside code only sets Name,
 * Value and the two links.
 */
using System;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class EventValueDesc : WelnetecEntity,	
Solrovia.Unison.Abstractions.Interfaces.IEventValueDesc    {
        private long _createVersion;
        /// <summary>
        /// _event_fk with _eventRef, and _icon_fk with _iconRef, are separate pairs, so changing
        /// the Event link never touches the Icon fields.
        /// </summary>
        private int _event_fk;
        private int _icon_fk;
        private bool _isDeleted;
        private string _name = string.Empty;
        private int _pk;
        private int _value;
        private long _version;
        private Event _eventRef;
        private Icon _iconRef;

        #region Overrides of WelnetecEntity

        protected override int EntityId
        {
	        get { return _pk; }
	        // The setter routes through Pk so that SetProperty sees the change. The getter
	        // bypasses Pk and reads _pk directly.
	        set { Pk = value; }
        }

        /// <summary>
        /// A field is taken from freshEntity only where NeoCompare.Compare(current, original)
        /// returns true. With bAutoSyncOnly true, only CreateVersion, Pk and Version are
        /// considered, because the other conditions short-circuit. For example, a changed Value or
        /// Icon_fk is left untouched in that mode.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // A wrong entity type makes these casts throw InvalidCastException. A null argument
            // fails later, at the first member read.
            var originalObject = (EventValueDesc)originalEntity;
            var freshObject = (EventValueDesc)freshEntity;

	        if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
	        if (!bAutoSyncOnly && NeoCompare.Compare(Event_fk, originalObject.Event_fk)) Event_fk = freshObject.Event_fk;
	        if (!bAutoSyncOnly && NeoCompare.Compare(Icon_fk, originalObject.Icon_fk)) Icon_fk = freshObject.Icon_fk;
	        if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
	        if (!bAutoSyncOnly && NeoCompare.Compare(Name, originalObject.Name)) Name = freshObject.Name;
	        if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
	        if (!bAutoSyncOnly && NeoCompare.Compare(Value, originalObject.Value)) Value = freshObject.Value;
	        if (NeoCompare.Compare(Version, originalObject.Version)) Version = freshObject.Version;
        }

        #endregion
        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        [DataMember]
        public int Event_fk
        {
            get
            {
                // The result comes from GetForeignKey given both the stored key and _eventRef, not
                // from _event_fk alone.
                return GetForeignKey(ref _event_fk, _eventRef);
            }
            set
            {
                SetForeignKey(ref _event_fk, value, ref _eventRef, "Event_fk");
            }
        }

        [DataMember]
        public int Icon_fk
        {
            get
            {
                return GetForeignKey(ref _icon_fk, _iconRef);
            }
            set
            {
                SetForeignKey(ref _icon_fk, value, ref _iconRef, "Icon_fk");
            }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value, "Name");
            }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        /// <summary>
        /// This int is the entity's own Value column, distinct from the value keyword used inside
        /// each setter.
        /// </summary>
        [DataMember]
        public int Value
        {
            get { return _value; }
            set
            {
                SetProperty(ref _value, value, "Value");
            }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }

        /// <summary>
        /// Event and Icon carry no DataMember attribute, so DataContractSerializer sends only
        /// Event_fk and Icon_fk, never the referenced objects.
        /// </summary>
        public Event Event
        {
            // The getter passes the raw _event_fk field, not the Event_fk property, to
            // GetReference.
            get { return GetReference(ref _eventRef, _event_fk); }
            set { SetReference(ref _eventRef, value, ref _event_fk, "Event"); }
        }

        public Icon Icon
        {
            get { return GetReference(ref _iconRef, _icon_fk); }
            set { SetReference(ref _iconRef, value, ref _icon_fk, "Icon"); }
        }
    }
}
