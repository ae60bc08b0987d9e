/*
 * Numbers reserved icons 0 to 23 with explicit values. 4, 7, 8 and 11 have no member, so numbering
 * by position would shift every later icon.
 */
namespace WELNETEC.Devices.Reserved
{
    public enum ReservedIcon
    {
        Root = 0,
        CriticalError = 1,
        Error = 2,
        Method_Base = 3,
        Block = 5,
        Unblock = 6,
        ActivateExpression = 9,
        DeactivateExpression = 10,
        TimeTable = 12,
        Arm = 13,
        Disarm = 14,
        Disarmed = 15,
        Block_Disarm = 16,
        Block_Disable = 17,
        Block_Custom = 18,
        Block_Deblock = 19,
        Undefined = 20,
        Alarm = 21,
        Information = 22,
        HardwareBlock = 23
    }
}
