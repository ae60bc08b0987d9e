/*
 * Numbers presence zone member roles from None 0 to ExitWithAP 6.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum PresenceZoneMemberType
    {
        None = 0,
        Entrance = 1,
        Exit = 2,
        External = 3,
        Internal = 4,
        EntranceWithAP = 5,
        ExitWithAP = 6,
    }
}
