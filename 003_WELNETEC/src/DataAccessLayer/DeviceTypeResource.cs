/*
 * Holds one device-type resource record as a serializable entity on the WelnetecEntity base: a
 * name, raw file bytes, a checksum string, flag bits and a link to a DeviceType. Each persisted
 * value lives in a private field and is only written through the base's SetProperty, SetForeignKey
 * or SetReference, and each call names the property it changes. The DeviceType_fk key and the
 * DeviceType navigation property share one field pair, so the link can be set from either side.
 * Refresh merges values from a fresh copy of the entity, using the original copy as the baseline.
 */
using System;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class DeviceTypeResource : WelnetecEntity,	
Solrovia.Unison.Abstractions.Interfaces.IDeviceTypeResource    {
        /// <summary>
        /// The string fields start as string.Empty, so a new instance reads "" rather than null;
        /// _fileData has no initializer and starts null.
        /// </summary>
        private string _checksum = string.Empty;
        private long _createVersion;
        /// <summary>
        /// This key and _deviceTypeRef form a pair. Both DeviceType_fk and DeviceType pass the pair
        /// to the base helpers, so neither field should be written directly.
        /// </summary>
        private int _deviceType_fk;
        private byte[] _fileData;
        private int _flags;
        private bool _isDeleted;
        private string _name = string.Empty;
        private int _pk;
        private long _version;
        private DeviceType _deviceTypeRef;

        #region Overrides of WelnetecEntity

        protected override int EntityId
        {
	        get { return _pk; }
	        // The setter goes through the private Pk setter rather than writing _pk, so a change
	        // still passes through SetProperty; the getter reads the field directly.
	        set { Pk = value; }
        }

        /// <summary>
        /// Each line copies the fresh value only when NeoCompare.Compare returns true for the
        /// current and original values; otherwise the local value is kept. When bAutoSyncOnly is
        /// true, the &amp;&amp; short-circuits before Compare is called, so only CreateVersion, Pk
        /// and Version can change. For example, a Flags value that differs from the fresh copy is
        /// left as it is.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // These direct casts throw InvalidCastException if another entity type is passed. A
            // null argument passes the cast and then fails at the first property read.
            var originalObject = (DeviceTypeResource)originalEntity;
            var freshObject = (DeviceTypeResource)freshEntity;

	        if (!bAutoSyncOnly && NeoCompare.Compare(Checksum, originalObject.Checksum)) Checksum = freshObject.Checksum;
	        if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
	        if (!bAutoSyncOnly && NeoCompare.Compare(DeviceType_fk, originalObject.DeviceType_fk)) DeviceType_fk = freshObject.DeviceType_fk;
	        if (!bAutoSyncOnly && NeoCompare.Compare(FileData, originalObject.FileData)) FileData = freshObject.FileData;
	        if (!bAutoSyncOnly && NeoCompare.Compare(Flags, originalObject.Flags)) Flags = freshObject.Flags;
	        if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
	        if (!bAutoSyncOnly && NeoCompare.Compare(Name, originalObject.Name)) Name = freshObject.Name;
	        if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
	        if (NeoCompare.Compare(Version, originalObject.Version)) Version = freshObject.Version;
        }

        #endregion
        [DataMember]
        public string Checksum
        {
            get { return _checksum; }
            set
            {
                SetProperty(ref _checksum, value, "Checksum");
            }
        }

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            // The private setter means only this class, including Refresh, can change the value
            // from code, while DataContract deserialization can still fill it.
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        [DataMember]
        public int DeviceType_fk
        {
            get
            {
                // The key is read together with the cached reference, so the value returned comes
                // from the base's GetForeignKey and not from _deviceType_fk alone.
                return GetForeignKey(ref _deviceType_fk, _deviceTypeRef);
            }
            set
            {
                SetForeignKey(ref _deviceType_fk, value, ref _deviceTypeRef, "DeviceType_fk");
            }
        }

        [DataMember]
        public byte[] FileData
        {
            get { return _fileData; }
            set
            {
                SetProperty(ref _fileData, value, "FileData");
            }
        }

        [DataMember]
        public int Flags
        {
            get { return _flags; }
            set
            {
                SetProperty(ref _flags, value, "Flags");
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
        /// This property has no DataMember attribute, so DataContractSerializer leaves the
        /// referenced DeviceType out; only DeviceType_fk is serialized.
        /// </summary>
        public DeviceType DeviceType
        {
            // The getter reads the _deviceType_fk field directly, not the DeviceType_fk property,
            // and passes it to GetReference with the cached reference.
            get { return GetReference(ref _deviceTypeRef, _deviceType_fk); }
            set { SetReference(ref _deviceTypeRef, value, ref _deviceType_fk, "DeviceType"); }
        }
    }
}
