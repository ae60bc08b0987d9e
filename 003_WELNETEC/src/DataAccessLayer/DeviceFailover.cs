/*
 * Links a Device to a DeviceServer with a priority, an Enabled flag and an AutoFailBack flag. Each
 * of the two links is held twice, as an int key and a cached object, and the key and object
 * accessors pass both fields to the base-class helpers so they are handled as a pair. Refresh
 * copies fresh values over this instance where NeoCompare.Compare of the current and original
 * values returns true, and with bAutoSyncOnly set only CreateVersion, Pk and Version are
 * considered. Only the key fields, not the Device and DeviceServer objects, are data members.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
	public class DeviceFailover : WelnetecEntity, Solrovia.Unison.Abstractions.Interfaces.IDeviceFailover
	{

		#region Field
        bool _autoFailBack;
        long _createVersion;
        int _device_fk;
        int _deviceServer_fk;
        bool _enabled;
        bool _isDeleted;
        int _pk;
        int _priority;
        long _version;
		#endregion
		#region Private Properties
        /// <summary>
        /// Cached objects for Device_fk and DeviceServer_fk; each stays paired with its key field
        /// through the helper calls.
        /// </summary>
        Device _deviceRef;
        DeviceServer _deviceServerRef;
        #endregion
		#region Constructor
		public DeviceFailover() {}
		#endregion

        protected override int EntityId
        {
            get { return _pk;}
            set { Pk = value; }
        }

        /// <summary>
        /// Both arguments are cast straight to DeviceFailover, so any other entity type throws
        /// InvalidCastException.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
            // Get the properties of the original entity
			var original = (DeviceFailover) originalEntity;

            // Get the properties of the fresh entity
            var fresh = (DeviceFailover)freshEntity;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(AutoFailBack,  original.AutoFailBack))
                AutoFailBack = fresh.AutoFailBack;

			if (NeoLinq.NeoCompare.Compare(CreateVersion,  original.CreateVersion))
                CreateVersion = fresh.CreateVersion;

			// Both foreign keys are assigned through their setters on a full refresh, so
			// SetForeignKey receives the matching cached reference each time.
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(Device_fk,  original.Device_fk))
                Device_fk = fresh.Device_fk;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(DeviceServer_fk,  original.DeviceServer_fk))
                DeviceServer_fk = fresh.DeviceServer_fk;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(Enabled,  original.Enabled))
                Enabled = fresh.Enabled;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(IsDeleted,  original.IsDeleted))
                IsDeleted = fresh.IsDeleted;

            // Compare the Primary Key and update if needed)
			if (NeoLinq.NeoCompare.Compare(Pk,  original.Pk))
                Pk = fresh.Pk;

			// Priority is copied as any int; the class puts no bound or ordering on it.
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(Priority,  original.Priority))
                Priority = fresh.Priority;

			if (NeoLinq.NeoCompare.Compare(Version,  original.Version))
                Version = fresh.Version;
		}

		#region Public Properties
		
        [DataMember]
        public bool AutoFailBack
        {
            get { return _autoFailBack; }
            set
            {
                SetProperty(ref _autoFailBack, value, "AutoFailBack");
            }
        }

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
        public int Device_fk
        {
            // Device_fk is read via GetForeignKey with _deviceRef, and DeviceServer_fk below via
            // the same helper with _deviceServerRef.
            get { return GetForeignKey(ref _device_fk,  _deviceRef); }
            set
            {
                SetForeignKey(ref _device_fk, value, ref _deviceRef, "Device_fk");
            }
        }

        [DataMember]
        public int DeviceServer_fk
        {
            get { return GetForeignKey(ref _deviceServer_fk,  _deviceServerRef); }
            set
            {
                SetForeignKey(ref _deviceServer_fk, value, ref _deviceServerRef, "DeviceServer_fk");
            }
        }

        [DataMember]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                SetProperty(ref _enabled, value, "Enabled");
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
        public int Pk
        {
            get { return _pk; }
            // Pk is privately set, changed only through EntityId or Refresh.
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember]
        public int Priority
        {
            get { return _priority; }
            set
            {
                SetProperty(ref _priority, value, "Priority");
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
        /// Device and DeviceServer lack DataMember, so they are not serialized; they use
        /// GetReference and SetReference on the same field pairs as the two keys.
        /// </summary>
        public Device Device
        {
            get { return GetReference(ref _deviceRef,  _device_fk); }
            set
            {
                SetReference(ref _deviceRef, value, ref _device_fk, "Device");
            }
        }

        public DeviceServer DeviceServer
        {
            get { return GetReference(ref _deviceServerRef,  _deviceServer_fk); }
            set
            {
                SetReference(ref _deviceServerRef, value, ref _deviceServer_fk, "DeviceServer");
            }
        }


        #endregion
    }
}
