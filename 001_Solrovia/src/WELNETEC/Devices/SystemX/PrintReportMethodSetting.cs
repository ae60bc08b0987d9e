/*
 * Indexes the single report print setting, PrinterName, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum PrintReportMethodSetting
    {
        PrinterName = 0
    }
}
