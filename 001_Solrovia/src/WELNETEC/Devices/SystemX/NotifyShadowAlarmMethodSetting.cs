/*
 * Indexes the shadow alarm notify settings: the shadow alarm key and the allowed operations.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum NotifyShadowAlarmMethodSetting
    {
        ShadowAlarmPK = 0,
        AllowedShadowOperations = 1,
    }
}
