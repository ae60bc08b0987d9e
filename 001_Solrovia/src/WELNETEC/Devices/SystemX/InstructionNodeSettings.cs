/*
 * Indexes the single instruction node setting, RTFData, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum InstructionNodeSettings
    {
        RTFData = 0
    }
}
