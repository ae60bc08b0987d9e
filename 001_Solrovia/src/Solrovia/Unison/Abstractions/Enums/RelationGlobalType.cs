/*
 * Numbers global relation types from None 0 to ManyToLocal 7, covering readers, reader programs,
 * zone members and presence zones.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum RelationGlobalType
    {
        None = 0,
        InReader = 1,
        OutReader = 2,
        InReaderProgram = 3,
        OutReaderProgram = 4,
        ZoneMember = 5,
        LocalPresenceZone = 6,
        ManyToLocal = 7
    }
}
