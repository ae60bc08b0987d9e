/*
 * Indexes the single FrequenceTool setting, PeriodSeconds, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum FrequenceToolSettings
    {
        PeriodSeconds = 0
    }
}
