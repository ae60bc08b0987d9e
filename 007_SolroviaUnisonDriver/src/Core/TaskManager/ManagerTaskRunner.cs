/*
 * Task manager named after the driver's root node, passing 20 to its base.
 */
namespace Solrovia.Unison.Driver.Core.TaskManager
{
  internal class ManagerTaskRunner : Solrovia.Unison.Common.Tasks.TaskManager, IManagerTaskRunner
  {
    public ManagerTaskRunner(IDriverContextInfo details) : base(20, "ManagerTaskRunner: " + details.RootNodeName)
    {
    }
  }
}
