/*
 * Alarm queue with sound settings: audio bytes, their file name and an integer play type.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAlarmQueue : IDatastoreEntity
    {
        byte[] AudioData { get; set; }

        string AudioFileName { get; set; }

        int PlayType { get; set; }
    }
}
