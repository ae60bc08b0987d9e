/*
 * Indexes the single mail receiver setting, To, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum MailReceiverNodeSettings
    {
        To = 0
    }
}
