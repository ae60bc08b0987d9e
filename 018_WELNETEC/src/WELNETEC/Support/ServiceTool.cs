/*
 * Wraps the Windows Service Control Manager through advapi32 calls so the program can check,
 * install, uninstall, start, stop and query services on the local or a named machine. Each public
 * method opens a manager handle through the private OpenSCManager overload, which throws if the
 * handle cannot be opened. It then opens the service with only the rights that step needs and
 * closes both handles in nested finally blocks, the service handle first. Start, stop and
 * uninstall send their request and then poll through WaitForServiceStatus until the service
 * settles. Native failures surface as Win32Exception, while the lookup methods report a service
 * they cannot open as false or NotFound.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace WELNETEC.Support
{
	public static class ServiceTool
	{
		private const int STANDARD_RIGHTS_REQUIRED = 0xF0000;
		private const int SERVICE_WIN32_OWN_PROCESS = 0x00000010;

		/// <summary>
		/// Every import sets SetLastError, so a parameterless Win32Exception thrown right after a
		/// failed call carries that call's Windows error code.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "OpenSCManager", SetLastError = true)]
		private static extern IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, ServiceManagerRights dwDesiredAccess);
		[DllImport("advapi32.dll", EntryPoint = "OpenService", SetLastError = true)]
		private static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, ServiceRights dwDesiredAccess);
		[DllImport("advapi32.dll", EntryPoint = "CreateService", SetLastError = true)]
		private static extern IntPtr CreateService(IntPtr hSCManager, string lpServiceName, string lpDisplayName, ServiceRights dwDesiredAccess, int dwServiceType, ServiceBootFlag dwStartType, ServiceError dwErrorControl, string lpBinaryPathName, string lpLoadOrderGroup, IntPtr lpdwTagId, string lpDependencies, string lp, string lpPassword);
		[DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle", SetLastError = true)]
		private static extern int CloseServiceHandle(IntPtr hSCObject);
		[DllImport("advapi32.dll", EntryPoint = "QueryServiceStatus", SetLastError = true)]
		private static extern int QueryServiceStatus(IntPtr hService, SERVICE_STATUS lpServiceStatus);
		[DllImport("advapi32.dll", EntryPoint = "DeleteService", SetLastError = true)]
		private static extern int DeleteService(IntPtr hService);
		[DllImport("advapi32.dll", EntryPoint = "ControlService", SetLastError = true)]
		private static extern int ControlService(IntPtr hService, ServiceControl dwControl, SERVICE_STATUS lpServiceStatus);
		[DllImport("advapi32.dll", EntryPoint = "StartService", SetLastError = true)]
		private static extern int StartService(IntPtr hService, int dwNumServiceArgs, int lpServiceArgVectors);

		/// <summary>
		/// Any failure to open the service with query rights, not only a missing service, is
		/// reported as not installed.
		/// </summary>
		public static bool IsServiceInstalled(string strServiceName, string strMachine = null)
		{
			IntPtr hSCM = OpenSCManager(strMachine, ServiceManagerRights.Connect);

			try
			{
				IntPtr hService = OpenService(hSCM, strServiceName, ServiceRights.QueryStatus);

				if (hService == IntPtr.Zero)
					return false;
				CloseServiceHandle(hService);
				return true;
			}

			finally
			{
				CloseServiceHandle(hSCM);
			}
		}

		/// <summary>
		/// Always works on the local machine, since the manager is opened with a null machine name.
		/// </summary>
		public static void InstallService(string strServiceName, string strDisplayName, string strFileName)
		{
			IntPtr hSCM = OpenSCManager(null, ServiceManagerRights.Connect | ServiceManagerRights.CreateService);
			try
			{
				// If a service with this name already exists, its handle is used as is and its
				// settings are left unchanged.
				IntPtr hService = OpenService(hSCM, strServiceName, ServiceRights.QueryStatus);

				if (hService == IntPtr.Zero)
				{
					// Registers the service to run in its own process and start automatically,
					// with the given file as its binary path.
					hService = CreateService(hSCM, strServiceName, strDisplayName, ServiceRights.QueryStatus | ServiceRights.Start, SERVICE_WIN32_OWN_PROCESS, ServiceBootFlag.AutoStart, ServiceError.Normal, strFileName, null, IntPtr.Zero, null, null, null);
				}

				if (hService == IntPtr.Zero)
					throw new Win32Exception();

				CloseServiceHandle(hService);
			}
			finally
			{
				CloseServiceHandle(hSCM);
			}
		}

		public static void UninstallService(string strServiceName)
		{
			IntPtr hSCM = OpenSCManager(null, ServiceManagerRights.Connect);
			try
			{
				// A missing service or refused rights throws here instead of returning false.
				IntPtr hService = OpenService(hSCM, strServiceName, ServiceRights.QueryStatus | ServiceRights.Stop | ServiceRights.StandardRightsRequired);

				if (hService == IntPtr.Zero)
					throw new Win32Exception();
				try
				{
					SERVICE_STATUS status = new SERVICE_STATUS();
					ControlService(hService, ServiceControl.Stop, status);
					// The stop request is followed by waiting for the stopped state, so the
					// service is asked to stop before DeleteService is called on it.
					WaitForServiceStatus(hService, ServiceState.Stopping, ServiceState.Stop);

					if (DeleteService(hService) == 0)
						throw new Win32Exception();
				}

				finally
				{
					CloseServiceHandle(hService);
				}
			}
			finally
			{
				CloseServiceHandle(hSCM);
			}
		}

		/// <summary>
		/// Returns true only if the service can be opened with query, start and stop rights
		/// together, so it reports whether the caller may control it, not just whether it exists.
		/// </summary>
		public static bool CanControlService(string strServiceName, string strMachine = null)
		{
			IntPtr hSCM = OpenSCManager(strMachine, ServiceManagerRights.Connect);

			try
			{
				IntPtr hService = OpenService(hSCM, strServiceName, ServiceRights.QueryStatus | ServiceRights.Start | ServiceRights.Stop);

				if (hService == IntPtr.Zero)
					return false;
				CloseServiceHandle(hService);
				return true;
			}

			finally
			{
				CloseServiceHandle(hSCM);
			}
		}

		public static bool StartService(string strServiceName, string strMachine = null)
		{
			IntPtr hSCM = OpenSCManager(strMachine, ServiceManagerRights.Connect);

			try
			{
				IntPtr hService = OpenService(hSCM, strServiceName, ServiceRights.QueryStatus | ServiceRights.Start);

				if (hService == IntPtr.Zero)
					throw new Win32Exception();
				try
				{
					SERVICE_STATUS status = new SERVICE_STATUS();
					StartService(hService, 0, 0);
					// Returns false, without throwing, if the service does not reach the running
					// state before the wait gives up.
					return WaitForServiceStatus(hService, ServiceState.Starting, ServiceState.Run);
				}
				finally
				{
					CloseServiceHandle(hService);
				}
			}

			finally
			{
				CloseServiceHandle(hSCM);
			}
		}

		public static bool StopService(string strServiceName, string strMachine = null)
		{
			IntPtr hSCM = OpenSCManager(strMachine, ServiceManagerRights.Connect);

			try
			{
				IntPtr hService = OpenService(hSCM, strServiceName, ServiceRights.QueryStatus | ServiceRights.Stop);

				if (hService == IntPtr.Zero)
					throw new Win32Exception();
				try
				{
					SERVICE_STATUS status = new SERVICE_STATUS();
					ControlService(hService, ServiceControl.Stop, status);
					return WaitForServiceStatus(hService, ServiceState.Stopping, ServiceState.Stop);
				}
				finally
				{
					CloseServiceHandle(hService);
				}
			}

			finally
			{
				CloseServiceHandle(hSCM);
			}
		}

		public static ServiceState GetServiceStatus(string strServiceName, string strMachine = null)
		{
			IntPtr hSCM = OpenSCManager(strMachine, ServiceManagerRights.Connect);

			try
			{

				IntPtr hService = OpenService(hSCM, strServiceName, ServiceRights.QueryStatus);

				// A service that cannot be opened is reported as NotFound, not as an exception.
				if (hService == IntPtr.Zero)
					return ServiceState.NotFound;
				try
				{
					SERVICE_STATUS status = new SERVICE_STATUS();

					if (QueryServiceStatus(hService, status) == 0)
						throw new Win32Exception();
					return status.dwCurrentState;
				}
				finally
				{
					CloseServiceHandle(hService);
				}
			}

			finally
			{
				CloseServiceHandle(hSCM);
			}
		}

		/// <summary>
		/// Polls until the service leaves the transitional WaitStatus and returns whether it ended
		/// in DesiredStatus. Each sleep is a tenth of the service's wait hint, kept between 1 and
		/// 10 seconds: a 30000 ms hint sleeps 3000 ms, a 5000 ms hint gives 500 which is raised to
		/// 1000, and a 200000 ms hint gives 20000 which is cut to 10000.
		/// </summary>
		private static bool WaitForServiceStatus(IntPtr hService, ServiceState WaitStatus, ServiceState DesiredStatus)
		{
			SERVICE_STATUS status = new SERVICE_STATUS();

			QueryServiceStatus(hService, status);
			if (status.dwCurrentState == DesiredStatus) return true;

			int dwStartTickCount = Environment.TickCount;
			int dwOldCheckPoint = status.dwCheckPoint;

			// A service already in some third state skips the loop and returns false at once.
			while (status.dwCurrentState == WaitStatus)
			{
				// Do not wait longer than the wait hint. A good interval is 
				// one tenth the wait hint, but no less than 1 second and no 
				// more than 10 seconds. 

				int dwWaitTime = status.dwWaitHint / 10;

				if (dwWaitTime < 1000) dwWaitTime = 1000;
				else if (dwWaitTime > 10000) dwWaitTime = 10000;

				Thread.Sleep(dwWaitTime);

				// Check the status again. 

				if (QueryServiceStatus(hService, status) == 0) break;

				// A rising checkpoint counts as progress and restarts the timeout, so a slow
				// service that keeps reporting progress is waited on for as long as it keeps
				// going.
				if (status.dwCheckPoint > dwOldCheckPoint)
				{
					// The service is making progress.
					dwStartTickCount = Environment.TickCount;
					dwOldCheckPoint = status.dwCheckPoint;
				}
				else
				{
					// Gives up once a whole wait hint passes with no checkpoint change, and falls
					// through to report the state reached so far.
					if (Environment.TickCount - dwStartTickCount > status.dwWaitHint)
					{
						// No progress made within the wait hint
						break;
					}
				}
			}
			return (status.dwCurrentState == DesiredStatus);
		}

		/// <summary>
		/// Passes a null database name and turns a zero handle into a Win32Exception, so callers
		/// never receive an invalid manager handle.
		/// </summary>
		private static IntPtr OpenSCManager(string strMachine, ServiceManagerRights Rights)
		{
			IntPtr hSCM = OpenSCManager(strMachine, null, Rights);

			if (hSCM == IntPtr.Zero)
				throw new Win32Exception();
			return hSCM;
		}

		/// <summary>
		/// Fields follow the order of the native service status record, and the native calls fill
		/// in the instance they are given.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private class SERVICE_STATUS
		{
			public int dwServiceType = 0;
			public ServiceState dwCurrentState = 0;
			public int dwControlsAccepted = 0;
			public int dwWin32ExitCode = 0;
			public int dwServiceSpecificExitCode = 0;
			public int dwCheckPoint = 0;
			public int dwWaitHint = 0;
		}
	}
}
