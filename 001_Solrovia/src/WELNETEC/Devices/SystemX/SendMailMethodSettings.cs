/*
 * Indexes the send mail settings: subject, body and the alarm-info switch.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum SendMailMethodSettings
    {
        Subject = 0,
        Body = 1,
        IncludeAlarmInfo = 2
    }
}
