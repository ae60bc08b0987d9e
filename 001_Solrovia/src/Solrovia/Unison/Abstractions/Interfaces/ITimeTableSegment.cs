/*
 * Declares a timetable segment given by a start minute, a length and a level.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ITimeTableSegment : IDatastoreEntity
    {
        int StartMinute { get; set; }
        int Length { get; set; }
        int Level { get; set; }
    }
}
