/*
 * Indexes the shadow alarm creation settings: the alarm type key at 0, then four AllowOn switches.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum CreateShadowAlarmMethodSetting
    {
        AlarmTypePK = 0,
        AllowOnNew = 1,
        AllowOnAck = 2,
        AllowOnReset = 3,
        AllowOnClosed = 4,
    }
}
