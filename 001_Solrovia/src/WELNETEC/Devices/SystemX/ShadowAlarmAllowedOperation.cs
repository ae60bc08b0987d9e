/*
 * Flags for shadow alarm operations, one bit each. All is 7, and AllowAck | AllowClose gives 5.
 */
namespace WELNETEC.Devices.SystemX
{
    [System.Flags]
    public enum ShadowAlarmAllowedOperation
    {
        None = 0,
        AllowAck = 0b_0001,
        AllowReset = 0b_0010,
        AllowClose = 0b_0100,
        All = AllowAck | AllowReset | AllowClose,
    }
}
