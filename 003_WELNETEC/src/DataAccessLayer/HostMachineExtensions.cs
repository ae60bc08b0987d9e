using System;
using System.Linq;
using System.Net;

namespace WELNETEC.DataAccessLayer
{
	public static class HostMachineExtensions
	{
		/// <summary>
		/// Gets the HostMachine with the given host name or IP. If no such host exists, the default machine is returned
		/// </summary>
		public static HostMachine GetHostMachine(this DatastoreTable<HostMachine> table, string hostNameOrIp)
		{
			// Falls back to the null-IP default row, which may itself be null if no such row
			// exists.
			return table.FindHostMachine(hostNameOrIp) ?? table.GetDefaultMachine();
		}

		/// <summary>
		/// Gets the HostMachine with the given host name or IP. If no such host exists, null is returned
		/// </summary>
		public static HostMachine FindHostMachine(this DatastoreTable<HostMachine> table, string hostNameOrIp)
		{
			HostMachine pHost = null;

			// Null or empty input returns null without touching the table.
			if (!string.IsNullOrEmpty(hostNameOrIp))
			{
				var hostNameAndIps = GlobalTools.GetHostMachineNameAndIps(hostNameOrIp).ToList();

				// The name is expanded to its host name and addresses; deleted rows and the
				// null-IP default are skipped, and ordering by IP makes the pick stable when
				// several rows match.
				pHost = table.Where(m => m.IP != null && hostNameAndIps.Contains(m.IP) && !m.IsDeleted).OrderBy(m => m.IP).FirstOrDefault() ?? null;
			}

			return pHost;
		}

		/// <summary>
		/// Gets the HostMachine for the machine on which we are running. If that machine cannot be found in the HostMachine table, the default machine is returned
		/// </summary>
		public static HostMachine GetCurrentMachine(this DatastoreTable<HostMachine> table)
		{
			return table.FindCurrentMachine() ?? table.GetDefaultMachine();
		}

		/// <summary>
		/// Gets the HostMachine for the machine on which we are running. If that machine cannot be found in the HostMachine table, null is returned
		/// </summary>
		public static HostMachine FindCurrentMachine(this DatastoreTable<HostMachine> table)
		{
			// Any failure to read the local host name or look it up is swallowed and reported as
			// not found.
			try
			{
				string hostName = Dns.GetHostName();

				return table.FindHostMachine(hostName);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the default HostMachine, which has null IP
		/// </summary>
		public static HostMachine GetDefaultMachine(this DatastoreTable<HostMachine> table)
		{
			// Returns null when no undeleted row has a null IP.
			return table.FirstOrDefault(m => m.IP == null && !m.IsDeleted);
		}
	}
}
