/*
 * Indexes the show alarm code settings: the code at 0 and a comment at 1.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ShowAlarmCodeMethodSettings
    {
        Code = 0,
        Comment = 1
    }
}
