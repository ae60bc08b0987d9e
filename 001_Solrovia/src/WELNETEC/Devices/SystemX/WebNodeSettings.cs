/*
 * Indexes the single web node setting, URL, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum WebNodeSettings
    {
        URL = 0,
    }
}
