/*
 * Indexes the single graphic template change setting, SerializedList, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ChangeGraphicTemplateMethodSetting
    {
        SerializedList = 0
    }
}
