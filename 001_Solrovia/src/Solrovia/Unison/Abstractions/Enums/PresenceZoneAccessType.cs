/*
 * Numbers presence zone access kinds: enter, exit, timeout and forced.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum PresenceZoneAccessType
    {
        Enter = 0,
        Exit = 1,
        Timeout = 2,
        Forced = 3,
    }
}
