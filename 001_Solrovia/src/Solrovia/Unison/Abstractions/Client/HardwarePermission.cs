/*
 * Numbers hardware permissions from 1, so 0 names no member. 10 and 11 have no member, and each
 * Edit value is its Show value plus one.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum HardwarePermission
	{
		ShowDebugLevel = 1,
		EditDebugLevel = 2,
		ShowCalendar = 3,
		EditCalendar = 4,

		ShowDeviceTemplate = 5,
		EditDeviceTemplate = 6,
		DeleteDeviceTemplate = 7,

		ShowDeviceServer = 8,
		EditDeviceServer = 9,

		ShowTransmissionLog = 12,
		EditTransmissionLog = 13,
	}
}
