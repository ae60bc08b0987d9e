/*
 * Defines the device, device-server and device-type entities of the data-access layer on a shared
 * base entity. Each class keeps plain backing fields and routes writes through base helpers along
 * with the property name. Foreign keys are stored beside a cached reference object, and child
 * collections come from the base through the child's foreign-key selector. Refresh merges values
 * from a freshly read copy into the live entity. DeviceType also turns its executable path into
 * file names for companion schema and property-page assemblies, then searches a fixed series of
 * folders to load them.
 */
using NeoLinq;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Microsoft.Extensions.Logging;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Common.Logging;
using Solrovia.Unison.Common.Versioning;

namespace WELNETEC.DataAccessLayer
{
	#region Device Entity Class
	/// <summary>
	/// Device row: scheduling, logging and cleanup settings, three foreign keys each paired with a
	/// reference field, and child collections of failovers, method calls, nodes and subscribers.
	/// </summary>
	[DataContract]
	public class Device : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IDevice
	{
		
		/// <summary>
		/// Each foreign-key field is paired with a reference field (_calendar_fk with _calendarRef,
		/// and so on), and every helper call passes both, so change a pair only through its
		/// properties.
		/// </summary>
		private int _calendar_fk;
		
		private int _cleanupTime;
		
		private long _createVersion;
		
		private DebugLevel _debugLevel;
		
		private bool _debugToFile;
		
		private int _deviceType_fk;
		
		private bool _enableCleanup;
		
		private bool _enabled;
		
		private bool _enableTransmissionLog;
		
		private bool _isDeleted;
		
		private int _keepLogs;
		
		private int _pk;
		
		/// <summary>
		/// Nullable, so a device can exist without a term template; the null key is handed to
		/// GetReference for TermTemplate as is.
		/// </summary>
		private System.Nullable<int> _termTemplate_fk;
		
		private long _version;
		
		private Calendar _calendarRef;
		
		private DeviceType _deviceTypeRef;
		private TermTemplate _termTemplateRef;

		public Device()
		{
		}


        /// <summary>
        /// Kept out of the data contract; the base builds the collection from the child type's
        /// Device_fk selector, and the other collections below follow the same pattern.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<DeviceFailover> DeviceFailovers
        {
            get
            {
                return GetCollection<DeviceFailover>(o => o.Device_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<MethodCall> MethodCalls
        {
            get
            {
                return GetCollection<MethodCall>(o => o.Device_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Node> Nodes
        {
            get
            {
                return GetCollection<Node>(o => o.Device_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Subscriber> Subscribers
        {
            get
            {
                return GetCollection<Subscriber>(o => o.Device_fk);
            }
        }
        
        /// <summary>
        /// Merges a freshly read copy of this row into the live instance one property at a time,
        /// copying the fresh value only where NeoCompare.Compare on the current and the original
        /// value returns true. Each assignment goes through the property setter, including the
        /// private ones, so SetProperty and the foreign-key helpers run as for a normal change.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // A direct cast, so passing an entity of another type throws InvalidCastException.
            var original = (Device)originalEntity;
            var fresh = (Device)freshEntity;
                
            if ((!bAutoSyncOnly) && NeoCompare.Compare(Calendar_fk, original.Calendar_fk))
            {
               Calendar_fk = fresh.Calendar_fk;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(CleanupTime, original.CleanupTime))
            {
               CleanupTime = fresh.CleanupTime;
            }

            // Unlike the other fields, CreateVersion, Pk and Version have no bAutoSyncOnly guard,
            // so an auto-sync-only refresh merges just these three.
            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
            {
               CreateVersion = fresh.CreateVersion;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(DebugLevel, original.DebugLevel))
            {
               DebugLevel = fresh.DebugLevel;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(DebugToFile, original.DebugToFile))
            {
               DebugToFile = fresh.DebugToFile;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(DeviceType_fk, original.DeviceType_fk))
            {
               DeviceType_fk = fresh.DeviceType_fk;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(EnableCleanup, original.EnableCleanup))
            {
               EnableCleanup = fresh.EnableCleanup;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(Enabled, original.Enabled))
            {
               Enabled = fresh.Enabled;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(EnableTransmissionLog, original.EnableTransmissionLog))
            {
               EnableTransmissionLog = fresh.EnableTransmissionLog;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(IsDeleted, original.IsDeleted))
            {
               IsDeleted = fresh.IsDeleted;
            }
            
            if ((!bAutoSyncOnly) && NeoCompare.Compare(KeepLogs, original.KeepLogs))
            {
               KeepLogs = fresh.KeepLogs;
            }

            if (NeoCompare.Compare(Pk, original.Pk))
            {
               Pk = fresh.Pk;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(TermTemplate_fk, original.TermTemplate_fk))
            {
               TermTemplate_fk = fresh.TermTemplate_fk;
            }

            if (NeoCompare.Compare(Version, original.Version))
            {
               Version = fresh.Version;
            }

        }
        
        /// <summary>
        /// The getter asks the base for the key given the current reference object; the setter
        /// passes the reference field too, plus the name used for change notification.
        /// </summary>
        [DataMember]
        public int Calendar_fk
        {
            get
            {
               return GetForeignKey(ref _calendar_fk, _calendarRef);
            }
            set
            {
               SetForeignKey(ref _calendar_fk, value, ref _calendarRef, "Calendar_fk");
            }
        }
        
        [DataMember]
        public int CleanupTime
        {
            get
            {
               return _cleanupTime;
            }
            set
            {
               SetProperty(ref _cleanupTime, value, "CleanupTime");
            }
        }
        
        /// <summary>
        /// The setter is private, so code outside this class cannot assign the value; within the
        /// class only Refresh writes it.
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
        public DebugLevel DebugLevel
        {
            get
            {
               return _debugLevel;
            }
            set
            {
               SetProperty(ref _debugLevel, value, "DebugLevel");
            }
        }
        
        [DataMember]
        public bool DebugToFile
        {
            get
            {
               return _debugToFile;
            }
            set
            {
               SetProperty(ref _debugToFile, value, "DebugToFile");
            }
        }
        
        [DataMember]
        public int DeviceType_fk
        {
            get
            {
               return GetForeignKey(ref _deviceType_fk, _deviceTypeRef);
            }
            set
            {
               SetForeignKey(ref _deviceType_fk, value, ref _deviceTypeRef, "DeviceType_fk");
            }
        }
        
        [DataMember]
        public bool EnableCleanup
        {
            get
            {
               return _enableCleanup;
            }
            set
            {
               SetProperty(ref _enableCleanup, value, "EnableCleanup");
            }
        }
        
        [DataMember]
        public bool Enabled
        {
            get
            {
               return _enabled;
            }
            set
            {
               SetProperty(ref _enabled, value, "Enabled");
            }
        }
        
        [DataMember]
        public bool EnableTransmissionLog
        {
            get
            {
               return _enableTransmissionLog;
            }
            set
            {
               SetProperty(ref _enableTransmissionLog, value, "EnableTransmissionLog");
            }
        }
        
        /// <summary>
        /// Soft-delete flag; the private setter keeps outside code from assigning it, and the table
        /// extensions filter rows on it.
        /// </summary>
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
        public int KeepLogs
        {
            get
            {
               return _keepLogs;
            }
            set
            {
               SetProperty(ref _keepLogs, value, "KeepLogs");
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
        /// The base reads and writes the key through EntityId; the setter goes through Pk's setter
        /// and therefore through SetProperty, rather than writing _pk directly.
        /// </summary>
        protected override int EntityId
        {
            get => _pk;
            set => Pk = value;
        }

        [DataMember]
        public int? TermTemplate_fk
        {
            get
            {
               return GetForeignKey(ref _termTemplate_fk, _termTemplateRef);
            }
            set
            {
               SetForeignKey(ref _termTemplate_fk, value, ref _termTemplateRef, "TermTemplate_fk");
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
        /// Resolves the calendar from the cached reference field and the stored key; the setter
        /// updates both fields through SetReference.
        /// </summary>
        public Calendar Calendar
        {
            get
            {
               return GetReference<Calendar>(ref _calendarRef, _calendar_fk);
            }
            set
            {
               SetReference(ref _calendarRef, value, ref _calendar_fk, "Calendar");
            }
        }
        
        public DeviceType DeviceType
        {
            get
            {
               return GetReference<DeviceType>(ref _deviceTypeRef, _deviceType_fk);
            }
            set
            {
               SetReference(ref _deviceTypeRef, value, ref _deviceType_fk, "DeviceType");
            }
        }
        
        public TermTemplate TermTemplate
        {
            get
            {
               return GetReference<TermTemplate>(ref _termTemplateRef, _termTemplate_fk);
            }
            set
            {
               SetReference(ref _termTemplateRef, value, ref _termTemplate_fk, "TermTemplate");
            }
        }
        
        /// <summary>
        /// Queries MainDB on every access for the parentless node belonging to this device,
        /// returning null when none exists and the first match if several do.
        /// </summary>
        public Node RootNode =>
            MainDB.Nodes
                .Where(n => n.Parent == null && n.Device == this)
                .FirstOrDefault();
    }
    #endregion

    #region DeviceServer Entity Class
	/// <summary>
	/// Server row that devices can fail over to; primacy for a device is decided from the device's
	/// enabled failover entries.
	/// </summary>
	[DataContract]
	public class DeviceServer : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IDeviceServer
	{
		
		private long _createVersion;
		
		private bool _isDefault;
		
		private bool _isDeleted;
		
		private int _node_fk;
		
		private int _pk;
		
		private int _timeoutSeconds;
		
		private long _version;
		
		private Node _nodeRef;

		public DeviceServer()
		{
		}

        /// <summary>
        /// Picks the failover entry with the lowest Priority value among those for the device that
        /// are enabled and not deleted, then checks that it points at this server. Example: entries
        /// with priority 2 for server 7 and priority 1 for server 9 make server 9 primary, so the
        /// call returns true only on server 9. No qualifying entry gives false; with equal
        /// priorities the query result decides which entry comes first.
        /// </summary>
        public bool IsPrimaryFor(Device pDevice)
        {
            var failover = MainDB.DeviceFailovers
                .Where(df => df.Device == pDevice && df.Enabled && !df.IsDeleted).OrderBy(df => df.Priority)
                .FirstOrDefault();

            return failover != null && failover.DeviceServer_fk == Pk;
        }

        /// <summary>
        /// Failover entries that point at this server, selected by DeviceServer_fk rather than
        /// Device_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<DeviceFailover> DeviceFailovers
        {
            get
            {
                return GetCollection<DeviceFailover>(o => o.DeviceServer_fk);
            }
        }

        /// <summary>
        /// The node this server is attached to, resolved from _node_fk and cached in _nodeRef.
        /// </summary>
        public Node Node
        {
            get
            {
                return GetReference<Node>(ref _nodeRef, _node_fk);
            }
            set
            {
                SetReference(ref _nodeRef, value, ref _node_fk, "Node");
            }
        }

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
        public bool IsDefault
        {
            get
            {
               return _isDefault;
            }
            set
            {
               SetProperty(ref _isDefault, value, "IsDefault");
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
        public int Node_fk
        {
            get
            {
               return GetForeignKey(ref _node_fk, _nodeRef);
            }
            set
            {
               SetForeignKey(ref _node_fk, value, ref _nodeRef, "Node_fk");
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

        protected override int EntityId
        {
            get => _pk;
            set => Pk = value;
        }
        
        [DataMember]
        public int TimeoutSeconds
        {
            get
            {
               return _timeoutSeconds;
            }
            set
            {
               SetProperty(ref _timeoutSeconds, value, "TimeoutSeconds");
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
        /// Same merge rule as Device.Refresh; with bAutoSyncOnly true only CreateVersion, Pk and
        /// Version are taken from the fresh copy.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var original = (DeviceServer)originalEntity;
            var fresh = (DeviceServer)freshEntity;
                
            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
            {
               CreateVersion = fresh.CreateVersion;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(IsDefault, original.IsDefault))
            {
               IsDefault = fresh.IsDefault;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(IsDeleted, original.IsDeleted))
            {
               IsDeleted = fresh.IsDeleted;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(Node_fk, original.Node_fk))
            {
               Node_fk = fresh.Node_fk;
            }

            if (NeoCompare.Compare(Pk, original.Pk))
            {
               Pk = fresh.Pk;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(TimeoutSeconds, original.TimeoutSeconds))
            {
               TimeoutSeconds = fresh.TimeoutSeconds;
            }

            if (NeoCompare.Compare(Version, original.Version))
            {
               Version = fresh.Version;
            }

        }
    }
    #endregion

    #region DeviceType Class
	/// <summary>
	/// Device type row holding a driver executable path and version, a GUID and a name, plus the
	/// collections of everything defined per type.
	/// </summary>
	[DataContract]
    public class DeviceType : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IDeviceType, INamedObject
    {

        /// <summary>
        /// Initialized to empty rather than null; the file-name helpers below call Replace on
        /// Path.GetFileName(ExePath).
        /// </summary>
        private string _exePath = string.Empty;

        private string _exeVersion = string.Empty;

        private string _name = string.Empty;

        private long _createVersion;

        private Guid _deviceTypeID;

        private bool _isDeleted;

        private int _pk;

        private DeviceTypeClass _typeClass;

        private long _version;

        public DeviceType()
        {
        }

        /// <summary>
        /// Each per-type child collection is selected through that child's DeviceType_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<DeviceTypeResource> DeviceTypeResources => GetCollection<DeviceTypeResource>(o => o.DeviceType_fk);

        [IgnoreDataMember]
        public NeoEntityCollection<Icon> Icons => GetCollection<Icon>(o => o.DeviceType_fk);

        [IgnoreDataMember]
        public NeoEntityCollection<Device> Devices => GetCollection<Device>(o => o.DeviceType_fk);

        [IgnoreDataMember]
        public NeoEntityCollection<Event> Events => GetCollection<Event>(o => o.DeviceType_fk);
        
        [IgnoreDataMember]
        public NeoEntityCollection<Method> Methods => GetCollection<Method>(o => o.DeviceType_fk);

        [IgnoreDataMember]
        public NeoEntityCollection<NodeType> NodeTypes => GetCollection<NodeType>(o => o.DeviceType_fk);

        [IgnoreDataMember]
        public NeoEntityCollection<TermTemplate> TermTemplates => GetCollection<TermTemplate>(o => o.DeviceType_fk);

        [IgnoreDataMember]
        public NeoEntityCollection<UserDataField> UserDataFields => GetCollection<UserDataField>(o => o.DeviceType_fk);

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

        /// <summary>
        /// The GUID the table extensions use to look a type up and to tell the reserved driver
        /// entry apart.
        /// </summary>
        [DataMember]
        public Guid DeviceTypeID
        {
            get
            {
               return _deviceTypeID;
            }
            set
            {
               SetProperty(ref _deviceTypeID, value, "DeviceTypeID");
            }
        }

		[DataMember]
        public string ExePath
        {
            get
            {
               return _exePath;
            }
            set
            {
               SetProperty(ref _exePath, value, "ExePath");
            }
        }

		[DataMember]
		public string ExeVersion
        {
            get
            {
               return _exeVersion;
            }
            set
            {
               SetProperty(ref _exeVersion, value, "ExeVersion");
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
        public string Name
        {
            get
            {
               return _name;
            }
            set
            {
               SetProperty(ref _name, value, "Name");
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

        [DataMember]
        public DeviceTypeClass TypeClass
        {
            get
            {
               return _typeClass;
            }
            set
            {
               SetProperty(ref _typeClass, value, "TypeClass");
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

        protected override int EntityId
        {
            get => _pk;
            set => Pk = value;
        }

        /// <summary>
        /// Same merge rule as the other entities; DeviceTypeID, ExePath, ExeVersion, IsDeleted,
        /// Name and TypeClass are skipped when bAutoSyncOnly is true.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var original = (DeviceType)originalEntity;
            var fresh = (DeviceType)freshEntity;

            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
            {
                CreateVersion = fresh.CreateVersion;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(DeviceTypeID, original.DeviceTypeID))
            {
                DeviceTypeID = fresh.DeviceTypeID;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(ExePath, original.ExePath))
            {
                ExePath = fresh.ExePath;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(ExeVersion, original.ExeVersion))
            {
                ExeVersion = fresh.ExeVersion;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(IsDeleted, original.IsDeleted))
            {
                IsDeleted = fresh.IsDeleted;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(Name, original.Name))
            {
                Name = fresh.Name;
            }

            if (NeoCompare.Compare(Pk, original.Pk))
            {
                Pk = fresh.Pk;
            }

            if ((!bAutoSyncOnly) && NeoCompare.Compare(TypeClass, original.TypeClass))
            {
                TypeClass = fresh.TypeClass;
            }

            if (NeoCompare.Compare(Version, original.Version))
            {
                Version = fresh.Version;
            }
        }

        /// <summary>
        /// Builds the schema file name from ExePath, locates the file with
        /// TryLocateDriverAssemblyPath and loads it with Assembly.LoadFrom. A missing file returns
        /// null without logging, while a load failure logs a warning with the exception message and
        /// also returns null, so callers must handle null.
        /// </summary>
        public System.Reflection.Assembly TryFindSchemaAssembly()
        {
            var assemblyPath = TryLocateDriverAssemblyPath(GetSchemaAssemblyName());
            if (string.IsNullOrEmpty(assemblyPath))
            {
                return null;
            }

            try
            {
                UnisonLog.Client.LogInformation($"Located Schema Assembly for Driver <{Name}> - Path: {assemblyPath}");
                return System.Reflection.Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception e)
            {
                UnisonLog.Client.LogWarning(
                    $"Failed to load Schema Assembly for Driver <{Name}>. Exception: {e.Message}");
                return null;
            }
        }

        /// <summary>
        /// Same flow for the property-page assembly, except that a missing file is logged as an
        /// error and the load-failure warning carries the exception object itself.
        /// </summary>
        public System.Reflection.Assembly TryFindPropertyPageAssembly()
        {
            var assemblyPath = TryLocateDriverAssemblyPath(GetPPageAssemblyName());

            if (string.IsNullOrEmpty(assemblyPath))
            {
                UnisonLog.Client.LogError(
                    $"Could not locate Property Page Assembly for Driver <{Name}>.");
                return null;
            }

            try
            {
                UnisonLog.Client.LogInformation($"Located Property Page Assembly for Driver <{Name}> - Path: {assemblyPath}");
                return System.Reflection.Assembly.LoadFrom(assemblyPath);
            }
            catch (Exception e)
            {
                UnisonLog.Client.LogWarning(e,
                    $"Failed to load Property Page Assembly for Driver <{Name}>.");
                return null;
            }
        }

        /// <summary>
        /// Swaps the executable suffix for the page-assembly suffix, so "X.Driver.exe" becomes
        /// "X.PPage.dll". If the file name lacks ".Driver.exe", it comes back unchanged and the
        /// search looks for the executable's own name.
        /// </summary>
        private string GetPPageAssemblyName()
        {
            return Path.GetFileName(ExePath).Replace(".Driver.exe", ".PPage.dll");
        }

        /// <summary>
        /// Same substitution for the schema assembly: "X.Driver.exe" becomes "X.Schema.dll".
        /// </summary>
        private string GetSchemaAssemblyName()
        {
            return Path.GetFileName(ExePath).Replace(".Driver.exe", ".Schema.dll");
        }

        /// <summary>
        /// Strips the fixed namespace prefix and the ".Driver.exe" suffix. For example,
        /// "Solrovia.Unison.Drivers.Acme.Driver.exe" gives "Acme".
        /// </summary>
        private string GetDriverName()
        {
            return Path.GetFileName(ExePath)
                .Replace("Solrovia.Unison.Drivers.", string.Empty)
                .Replace(".Driver.exe", string.Empty);
        }


        /// <summary>
        /// Takes the path segment right after the first segment named drivers, in any case, within
        /// ExePath's directory. Example: the directory C:\App\Drivers\Pump\bin splits into C:, App,
        /// Drivers, Pump and bin, so the result is Pump. If no drivers segment exists, or it is the
        /// last one, the result falls back to GetDriverName.
        /// </summary>
        private string GetDriverFolderName()
        {
            return Path.GetDirectoryName(ExePath)
                .Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries)
                .SkipWhile(s => s.ToLower() != "drivers")
                .Skip(1)
                .FirstOrDefault()
                   ?? GetDriverName();
        }

        /// <summary>
        /// Returns the first existing candidate path, or an empty string when none is found or any
        /// step throws, in which case the exception is logged as a warning. Candidates are tried in
        /// this order: the Overwrite copy under the entry assembly's folder, the Drivers folder
        /// under it, a Client folder beside the driver executable, the DriverPackages output next
        /// to the nearest ancestor Drivers folder, and last a recursive search of that Drivers
        /// folder.
        /// </summary>
        private string TryLocateDriverAssemblyPath(string assemblyFileName)
        {
            try
            {
                // The base folder is the directory of the process's entry assembly, not of this
                // library.
                var directoryInfo = new DirectoryInfo(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location));

                var path = Path.Combine(directoryInfo.FullName, "Overwrite", "Drivers", GetDriverFolderName(), assemblyFileName);

                // An overwrite copy is accepted only when its file version is at least the running
                // version; an older one is logged and skipped, and the search continues.
                if (File.Exists(path))
                {
                    var version = UnisonVersion.FromFile(path);
                    if (version >= UnisonVersion.Current)
                    {
                        UnisonLog.Client.LogInformation(
                            $"NOTE: Using overwritten Property Page Assembly for Driver <{Name}> with version <{version}> found at <{path}>");

                        return path;
                    }

                    UnisonLog.Client.LogInformation(
                        $"NOTE: Overwritten Property Page Assembly for Driver <{Name}> with version <{version}> was found at <{path}> but version was too old. Ignoring file.");
                }

                // Second candidate: the regular Drivers folder beside the entry assembly, with no
                // version check.
                path = Path.Combine(directoryInfo.FullName, "Drivers", GetDriverFolderName(), assemblyFileName);

                if (File.Exists(path))
                    return path;

                //Look for a pages folder next to exe
                path = Path.Combine(new DirectoryInfo(ExePath).Parent.FullName,
                    "Client",
                    assemblyFileName);

                // new DirectoryInfo(ExePath).Parent is the folder holding the executable, so this
                // checks a Client subfolder next to it.
                if (File.Exists(path))
                    return path;

                //Find the drivers folder from here
                var driversFolder = string.Empty;
                // The loop steps to the parent before testing, so the base folder itself is not
                // tested here; the walk stops at the first ancestor that contains a Drivers
                // directory.
                var parentPath = new DirectoryInfo(directoryInfo.FullName);

                while (parentPath.Parent != null)
                {
                    parentPath = parentPath.Parent;

                    if (Directory.Exists(Path.Combine(parentPath.FullName, "Drivers")))
                    {
                        driversFolder = Path.Combine(parentPath.FullName, "Drivers");
                        break;
                    }
                }

                // Without a Drivers ancestor neither remaining location can be built, so the
                // search ends empty.
                if (string.IsNullOrEmpty(driversFolder))
                    return string.Empty;

                //Check Packages folder
                path = Path.Combine(Directory.GetParent(driversFolder).FullName,
                    "DriverPackages", "bin", GetDriverFolderName(), "Client", assemblyFileName);

                if (File.Exists(path))
                    return path;

                //Search through drivers for already built PPage
                var driverFolderPath = Path.Combine(driversFolder, GetDriverFolderName());

                // Directory.GetFiles throws on a missing folder; returning here keeps that case
                // from being logged as an unexpected error.
                if (!Directory.Exists(driverFolderPath))
                {
                    return string.Empty;
                }

                // Recursive search that drops paths containing an obj folder or a Debug segment
                // and keeps the first remaining match. FirstOrDefault yields null when nothing is
                // left, and File.Exists(null) is false, so that case falls through to the empty
                // result.
                path = Directory.GetFiles(driverFolderPath, assemblyFileName, SearchOption.AllDirectories)
                    .ToList()
                    .Where(x => !x.Contains("\\obj\\"))
                    .Where(x => !x.Contains("\\Debug"))
                    .FirstOrDefault(x => File.Exists(x));

                if (File.Exists(path))
                    return path;
            }
            catch (Exception e)
            {
                UnisonLog.Client.LogWarning(e,
                    $"Unexpected error when trying to find assembly '{assemblyFileName}' for driver '{Name}'.");
            }

            return string.Empty;
        }
    }
    #endregion
}
