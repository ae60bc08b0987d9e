/*
 * Task manager named after the driver's root node, passing 100 to its base.
 */
namespace Solrovia.Unison.Driver.Core.TaskManager
{
  internal class UserTaskRunner : Solrovia.Unison.Common.Tasks.TaskManager, IUserTaskRunner
  {
    public UserTaskRunner(IDriverContextInfo details) : base(100, "UserTaskRunner: " + details.RootNodeName)
    {
    }
  }
}
