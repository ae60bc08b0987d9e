/*
 * Holds a record status code, a record count and a status message.
 */
namespace SSMS.Driver.Protocol.DataConnect.Model
{
    public class ImportRecord
    {
        public int RecordStatus { get; set; }
        public int RecordCount { get; set; }
        public string StatusMessage { get; set; }
    }
}
