/*
 * Indexes the single alarm code node setting, Codes, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum AlarmCodeNodeSettings
    {
        Codes = 0
    }
}
