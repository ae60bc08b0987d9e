/*
 * Pairs a DataConnectRecordStatus result with an optional error message.
 */
namespace SSMS.Driver.Protocol.DataConnect.Model
{
    public sealed class DataConnectStatus
    {
        public DataConnectRecordStatus Status { get; set; }
        public string ErrorMessage { get; set; }
    }
}
