/*
 * Indexes the single block-user parameter, UserPk, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum BlockUserParamDesc
    {
        UserPk = 0
    }
}
