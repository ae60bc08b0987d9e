/*
 * Indexes the single control zone setting, PreWarningSeconds, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ControlZoneSetting
    {
        PreWarningSeconds = 0
    }
}
