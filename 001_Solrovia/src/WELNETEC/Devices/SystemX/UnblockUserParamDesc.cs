/*
 * Indexes the single unblock-user parameter, UserPk, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum UnblockUserParamDesc
    {
        UserPk = 0
    }
}
