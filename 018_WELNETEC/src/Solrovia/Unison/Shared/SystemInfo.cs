/*
 * Holds a snapshot of the local machine: operating system, processor, disk, memory and the newest
 * .NET Framework found in the registry. GetSystemInfo fills every property at the moment of the
 * call from Environment, WMI queries, DriveInfo and the registry. Two snapshots are equal when all
 * eleven properties match. Any instance can round-trip through SerializationTools as a string.
 * ToString prints one labelled line per property.
 */
using System.Data.SqlTypes;
using System.Linq;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Reflection;
using System.Linq.Expressions;
using WELNETEC.Support;

namespace Solrovia.Unison.Shared
{
	[Serializable]
	public class SystemInfo
	{
		[DisplayName("Computer Name")]
		public string ComputerName { get; set; }

		[DisplayName("Operating System Version")]
		public string OperatingSystemVersion { get; set; }

		[DisplayName("Operating System Service Pack")]
		public string OperatingSystemServicePack { get; set; }

		[DisplayName("Operating System Language")]
		public string OperatingSystemLanguage { get; set; }

		[DisplayName("System Architecture")]
		public string SystemArchitecture { get; set; }

		[DisplayName("Processor Model")]
		public string ProcessorModel { get; set; }

		[DisplayName("System Directory")]
		public string SystemDirectory { get; set; }

		[DisplayName("HDD Total Size (GB)")]
		public long HddTotalSizeGb { get; set; }

		[DisplayName("HDD Free Space (GB)")]
		public long HddFreeSpaceGb { get; set; }

		[DisplayName("Total Memory (GB)")]
		public ulong TotalMemoryGb { get; set; }

		[DisplayName("Latest Installed .Net Framework")]
		public string LatestInstalledFrameworkVersion { get; set; }

		/// <summary>
		/// String properties are compared with ordinal, case-sensitive equality, and numbers by
		/// value, so a single changed gigabyte makes two snapshots unequal.
		/// </summary>
		public static bool operator ==(SystemInfo x, SystemInfo y)
		{
			// A null on either side is tested before any member access.
			if (ReferenceEquals(x, null))
				return ReferenceEquals(y, null);
			// Reached only when x is non-null, so a null y cannot match.
			if (ReferenceEquals(y, null))
				return false;

			return x.ComputerName == y.ComputerName &&
				x.OperatingSystemVersion == y.OperatingSystemVersion &&
				x.OperatingSystemServicePack == y.OperatingSystemServicePack &&
				x.OperatingSystemLanguage == y.OperatingSystemLanguage &&
				x.SystemArchitecture == y.SystemArchitecture &&
				x.ProcessorModel == y.ProcessorModel &&
				x.SystemDirectory == y.SystemDirectory &&
				x.HddTotalSizeGb == y.HddTotalSizeGb &&
				x.HddFreeSpaceGb == y.HddFreeSpaceGb &&
				x.TotalMemoryGb == y.TotalMemoryGb &&
				x.LatestInstalledFrameworkVersion == y.LatestInstalledFrameworkVersion;
		}

		public static bool operator !=(SystemInfo x, SystemInfo y)
		{
			// Reuses == so both operators keep the same null handling.
			return !(x == y);
		}

		public override bool Equals(object obj)
		{
			// A non-SystemInfo object or null becomes null here, so Equals returns false for it
			// instead of throwing.
			SystemInfo other = obj as SystemInfo;
			return ReferenceEquals(other, null) ? false : (this == other);
		}

		public override int GetHashCode()
		{
			// XORs the hash of each property that == compares, so snapshots that compare equal
			// always hash equal.
			return ComputerName.GetHashCode() ^
				OperatingSystemVersion.GetHashCode() ^
				OperatingSystemServicePack.GetHashCode() ^
				OperatingSystemLanguage.GetHashCode() ^
				SystemArchitecture.GetHashCode() ^
				ProcessorModel.GetHashCode() ^
				SystemDirectory.GetHashCode() ^
				HddTotalSizeGb.GetHashCode() ^
				HddFreeSpaceGb.GetHashCode() ^
				TotalMemoryGb.GetHashCode() ^
				LatestInstalledFrameworkVersion.GetHashCode();
		}

		public override string ToString()
		{
			List<string> fields = new List<string>();
			// Each public property becomes one line, labelled with its DisplayName when present
			// and with the property name otherwise, for example "Total Memory (GB): 16".
			// Reflection does not promise a property order.
			foreach (var prop in GetType().GetProperties())
			{
				var att = prop.GetCustomAttribute<DisplayNameAttribute>();
				string name = att == null ? prop.Name : att.DisplayName;
				fields.Add(name + ": " + prop.GetValue(this).ToString());
			}
			return string.Join("\n", fields);
		}

		public static SystemInfo GetSystemInfo()
		{
			// Every helper queries the live system, so two calls a moment apart can differ in free
			// space and then compare unequal.
			return new SystemInfo()
			{
				ComputerName = Environment.MachineName,
				OperatingSystemVersion = GetOperatingSystemVersion(),
				OperatingSystemServicePack = GetOperatingSystemServicePack(),
				OperatingSystemLanguage = CultureInfo.InstalledUICulture.DisplayName,
				SystemArchitecture = Environment.Is64BitOperatingSystem ? "64Bit" : "32Bit",
				ProcessorModel = GetProcessorModel(),
				SystemDirectory = Environment.SystemDirectory,
				HddTotalSizeGb = GetHddTotalSizeGb(),
				HddFreeSpaceGb = GetHddFreeSpaceGb(),
				TotalMemoryGb = GetTotalMemoryGb(),
				LatestInstalledFrameworkVersion = GetLatestInstalledFrameworkVersion(),
			};
		}

		/// <summary>
		/// Pairs with Deserialize, which rebuilds an instance from the same string form.
		/// </summary>
		public string Serialize()
		{
			return SerializationTools.SerializeObject(this);
		}

		public static SystemInfo Deserialize(string str)
		{
			return SerializationTools.DeserializeString<SystemInfo>(str);
		}

		private static string GetOperatingSystemVersion()
		{
			// Takes the Caption of the first Win32_OperatingSystem instance. When WMI returns no
			// instance, FirstOrDefault yields null and the result is an empty string.
			var testquery = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
			var operatingSystems = testquery.Get().OfType<ManagementObject>();
			return operatingSystems.Select(o => o.Properties["Caption"]).FirstOrDefault()?.Value.ToString() ?? string.Empty;
		}

		private static string GetOperatingSystemServicePack()
		{
			var testquery = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
			var operatingSystems = testquery.Get().OfType<ManagementObject>();
			// Reports only the major service pack number, as text.
			return operatingSystems.Select(o => o.Properties["ServicePackMajorVersion"]).FirstOrDefault()?.Value.ToString() ?? string.Empty;
		}

		private static string GetProcessorModel()
		{
			var testquery = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
			var processors = testquery.Get().OfType<ManagementObject>();
			// Only the first Win32_Processor instance is read, so other sockets are not reflected.
			return processors.Select(o => o.Properties["Name"]).FirstOrDefault()?.Value.ToString() ?? string.Empty;
		}

		private static long GetHddTotalSizeGb()
		{
			// Sums the byte sizes of fixed drives only, then integer division by 2^30 truncates.
			// For example, 500,107,862,016 bytes gives 465, not 466.
			return DriveInfo.GetDrives().Where(drive => drive.DriveType == DriveType.Fixed).Sum(drive => drive.TotalSize) / (1024 * 1024 * 1024);
		}

		private static long GetHddFreeSpaceGb()
		{
			// TotalFreeSpace counts all free bytes on the volume, regardless of per-user quotas.
			// The total is truncated to whole GB like the size.
			return DriveInfo.GetDrives().Where(drive => drive.DriveType == DriveType.Fixed).Sum(drive => drive.TotalFreeSpace) / (1024 * 1024 * 1024);
		}

		private static ulong GetTotalMemoryGb()
		{
			ManagementObjectSearcher s = new ManagementObjectSearcher(new SelectQuery("Win32_PhysicalMemory"));
			// Adds the Capacity of every installed memory module as ulong before dividing. For
			// example, two 8 GiB modules give 17,179,869,184 bytes, which is 16.
			return s.Get().Cast<ManagementObject>().Aggregate<ManagementObject, ulong>(0, (current, wmiObject) => current + (ulong)wmiObject["Capacity"]) / (1024 * 1024 * 1024);
		}

		private static string GetLatestInstalledFrameworkVersion()
		{
			// Tries the v4 Full key first and falls back to scanning the NDP subkey names when
			// that yields nothing.
			string result = LatestInstalledFrameworksVersionHigherThan4Point5();
			if (string.IsNullOrEmpty(result))
				return LatestInstalledFrameworkVersionLessThan4Point5();
			return result;
		}

		private static string LatestInstalledFrameworksVersionHigherThan4Point5()
		{
			string result = string.Empty;
			// Reads the 32-bit registry view. The result stays empty when the key does not exist.
			using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
			{
				if (ndpKey != null)
				{
					result = ndpKey.GetValue("Version").ToString();
				}
			}
			return result;
		}

		private static string LatestInstalledFrameworkVersionLessThan4Point5()
		{
			using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
			{
				// With no NDP key at all, the empty string becomes the reported version.
				if (ndpKey == null)
					return "";
				else
                {
                    // Max compares the subkey names as strings, not as version numbers, and it
                    // returns null when the key has no subkeys.
                    string latestVersion = ndpKey.GetSubKeyNames().Max();

                    return latestVersion;
                }
			}
		}
	}
}
