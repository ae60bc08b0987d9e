/*
 * Exposes fixed driver identifiers; each getter parses its literal on every call, and because Guid
 * is a value type, results compare equal by value.
 */
using System;

namespace Solrovia
{
	public static class InternalDrivers
	{
		public static Guid SystemDriverId
		{
			get
			{
				return new Guid("{2e40901d-25aa-4da9-9d32-9b9c12536dcc}");
			}
		}

		public static Guid ReservedDriverId
		{
			get
			{
				return new Guid("{34C2B880-677A-48ED-B3D0-EB715ED50C07}");
			}
		}

		public static Guid SystemNotificationDriverId
		{
			get
			{
				// Written without braces, but Guid parsing accepts both forms, so braces never
				// change the value.
				return new Guid("64f3cd17-bd71-4057-bfbb-82a57fec2de1");
			}
		}

		public static Guid ReplicationDriverId
		{
			get
			{
				return new Guid("{462BBC51-A7B9-411B-B7D0-FAD08278398D}");
			}
		}

		public static Guid TestDriverId
		{
			get
			{
				return new Guid("{772c10d7-e8cf-11db-9707-00e08161165f}");
			}
		}
	}
}
