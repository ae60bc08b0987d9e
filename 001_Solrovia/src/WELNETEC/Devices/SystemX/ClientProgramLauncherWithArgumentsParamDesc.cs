/*
 * Indexes the single parameter, Arguments, at 0 for launching a client program with arguments.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ClientProgramLauncherWithArgumentsParamDesc
    {
        Arguments = 0
    }
}
