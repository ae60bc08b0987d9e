using System;

namespace WELNETEC.Support
{
	/// <summary>
	/// Service control codes.
	/// </summary>
	public enum ServiceControl
	{
		/// <summary>
		/// Stops the service.
		/// </summary>
		Stop = 0x00000001,
		/// <summary>
		/// Pauses the service.
		/// </summary>
		Pause = 0x00000002,
		/// <summary>
		/// Resumes a paused service.
		/// </summary>
		Continue = 0x00000003,
		/// <summary>
		/// Requests the service to update immediately its current
		/// status information to the service control manager.
		/// </summary>
		Interrogate = 0x00000004,
		/// <summary>
		/// Notifies a service that the system is shutting down so the
		/// service can perform cleanup tasks.
		/// </summary>
		Shutdown = 0x00000005,
		/// <summary>
		/// Notifies a service that its startup parameters have changed.
		/// </summary>
		ParamChange = 0x00000006,
		/// <summary>
		/// Notifies a network service that there is a new component for
		/// binding.
		/// </summary>
		/// <remarks>
		/// <b>Windows 2000:</b> Notifies a network service that there is a
		/// new component for binding.
		/// </remarks>
		NetBindAdd = 0x00000007,
		/// <summary>
		/// Notifies a network service that one of its bindings has been
		/// removed.
		/// </summary>
		/// <remarks>
		/// <b>Windows 2000:</b> Notifies a network service that one of its
		/// bindings has been removed.
		/// </remarks>
		NetBindRemove = 0x00000008,
		/// <summary>
		/// Notifies a network service that a disabled binding has been
		/// enabled.
		/// </summary>
		/// <remarks>
		/// <b>Windows 2000:</b> Notifies a network service that a disabled
		/// binding has been enabled.
		/// </remarks>
		NetBindEnable = 0x00000009,
		/// <summary>
		/// Notifies a network service that one of its bindings has been
		/// disabled.
		/// </summary>
		/// <remarks>
		/// <b>Windows 2000:</b> Notifies a network service that one of its
		/// bindings has been disabled.
		/// </remarks>
		NetBindDisable = 0x0000000A,
	}

	/// <summary>
	/// Values follow the Windows service start types, where 0 is boot start. They must stay
	/// numerically equal because they are passed to the service control manager.
	/// </summary>
	public enum ServiceBootFlag
	{
		Start = 0x00000000,
		SystemStart = 0x00000001,
		AutoStart = 0x00000002,
		DemandStart = 0x00000003,
		Disabled = 0x00000004,
	}

	/// <summary>
	/// Numbering is specific to this program and does not follow the Windows SERVICE_STATUS codes,
	/// so convert explicitly. Unknown is negative so that 0 can mean not found.
	/// </summary>
	public enum ServiceState
	{
		Unknown = -1, // The state cannot be (has not been) retrieved.
		NotFound = 0, // The service is not known on the host server.
		Stop = 1, // The service is NOT running
		Run = 2, // The service is running
		Stopping = 3, // Service is stopping
		Starting = 4, // Service is starting
	}

	/// <summary>
	/// Windows error-control levels for a failed start. The numbers must match those the service
	/// control manager expects.
	/// </summary>
	public enum ServiceError
	{
		Ignore = 0x00000000,
		Normal = 0x00000001,
		Severe = 0x00000002,
		Critical = 0x00000003,
	}

	/// <summary>
	/// Bit flags that may be combined. AllAccess ORs the six rights with the standard rights. New
	/// rights must be added there as well.
	/// </summary>
	[Flags]
	public enum ServiceManagerRights
	{
		/// <summary>
		/// Required to connect to the service control manager.
		/// </summary>
		Connect = 0x0001,
		/// <summary>
		/// Required to call the CreateService function to create a
		/// service object and add it to the database.
		/// </summary>
		CreateService = 0x0002,
		/// <summary>
		/// Required to call the EnumServicesStatus function to list
		/// the services that are in the database.
		/// </summary>
		EnumerateService = 0x0004,
		/// <summary>
		/// Required to call the LockServiceDatabase function to
		/// acquire a lock on the database.
		/// </summary>
		Lock = 0x0008,
		/// <summary>
		/// Required to call the QueryServiceLockStatus function to
		/// retrieve the lock status information for the database.
		/// </summary>
		QueryLockStatus = 0x0010,
		/// <summary>
		/// Required to call the NotifyBootConfigStatus function.
		/// </summary>
		ModifyBootConfig = 0x0020,
		/// <summary>
		/// The standard rights required.
		/// </summary>
		StandardRightsRequired = 0x000F0000,
		/// <summary>
		/// Includes StandardRightsRequired, Connect, CreateService,
		/// EnumerateService, Lock, QueryLockStatus, and ModifyBootConfig.
		/// </summary>
		AllAccess = StandardRightsRequired
			| Connect
			| EnumerateService
			| CreateService
			| Lock
			| QueryLockStatus
			| ModifyBootConfig,
	}

	/// <summary>
	/// Access rights of a windows service.
	/// </summary>
	/// <remarks>
	/// This is passed to OpenService() function to get a handle for required rights
	/// and will tell the kernel to make a check for the necessary security privileges.
	/// It has nothing to do with the actions, which will be performed with the service,
	/// its functionality is fully independent of access rights.
	/// Keep in mind that this enumeration will need to be bitwise ORd.
	/// </remarks>
	[Flags]
	public enum ServiceRights
	{
		/// <summary>
		/// Required to query the service configuration.
		/// </summary>
		QueryConfig = 0x0001,
		/// <summary>
		/// Required to change the service configuration.
		/// </summary>
		ChangeConfig = 0x0002,
		/// <summary>
		/// Required to query the service status.
		/// </summary>
		QueryStatus = 0x0004,
		/// <summary>
		/// Required to enumerate the dependent services.
		/// </summary>
		EnumerateDependants = 0x0008,
		/// <summary>
		/// Required to start the service.
		/// </summary>
		Start = 0x0010,
		/// <summary>
		/// Required to stop the service.
		/// </summary>
		Stop = 0x0020,
		/// <summary>
		/// Required to pause or continue the service.
		/// </summary>
		PauseContinue = 0x0040,
		/// <summary>
		/// Required to ask the service to report its status
		/// immediately.
		/// </summary>
		Interrogate = 0x0080,
		/// <summary>
		/// Required to specify a user-defined control code.
		/// </summary>
		UserDefinedControl = 0x0100,
		/// <summary>
		/// Required to delete the service.
		/// </summary>
		Delete = 0x00010000,
		/// <summary>
		/// The standard rights required.
		/// </summary>
		StandardRightsRequired = 0x000F0000,
		/// <summary>
		/// Combines all individual rights plus standard rights required.
		/// </summary>
		AllAccess = StandardRightsRequired
			| QueryConfig
			| ChangeConfig
			| QueryStatus
			| EnumerateDependants
			| Start
			| Stop
			| PauseContinue
			| Interrogate
			| UserDefinedControl
			| Delete,
	}
}
