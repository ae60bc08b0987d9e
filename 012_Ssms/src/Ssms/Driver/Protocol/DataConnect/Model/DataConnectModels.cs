/*
 * Defines card actions (add, update, delete, force inactive or active) and a pending, success or
 * failed record status.
 */
namespace SSMS.Driver.Protocol.DataConnect.Model
{
    public enum DataConnectCardAction
    {
        Add,
        AddOrUpdate,
        Delete,
        ForceInactive,
        ForceActive
    }

    public enum DataConnectRecordStatus
    {
        Pending,
        Success,
        Failed
    }
}
