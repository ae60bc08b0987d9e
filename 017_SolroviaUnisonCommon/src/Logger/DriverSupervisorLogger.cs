/*
 * Hands out channels from the static SupervisorLog, named by the requested title.
 */
namespace Solrovia.Unison.Common.Logger
{
    internal class DriverSupervisorLogger : IDriverLogger
    {
        public ILogChannel GetChannel(string title)
        {
            return SupervisorLog.GetNamedChannel(title);
        }
    }
}
