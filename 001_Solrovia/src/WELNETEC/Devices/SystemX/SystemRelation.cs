/*
 * Numbers three system relation kinds, 0 to 2.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum SystemRelation
    {
        NodeReportRef = 0,
        MailGroupReceiver = 1,
        GraphicTemplateRelation = 2
    }
}
