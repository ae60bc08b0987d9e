/*
 * Indexes the single parameter, Arguments, at 0 for launching a server program with arguments.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ServerProgramLauncherWithArgumentsParamDesc
    {
        Arguments = 0
    }
}
