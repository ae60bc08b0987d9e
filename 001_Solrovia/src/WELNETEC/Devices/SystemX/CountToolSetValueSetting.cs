/*
 * Indexes the single count tool setting, NewValue, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum CountToolSetValueSetting
    {
        NewValue = 0
    }
}
