/*
 * Numbers the presence zone permissions: kick out, and the column chooser in the zone and user
 * views.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum PresenceZonePermission
	{
		KickOut = 0,
		EnableColumnChooserPresenceZoneView = 1,
		EnableColumnChooserUserView = 2
	}
}
