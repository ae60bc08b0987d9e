namespace Solrovia.Unison.Driver.Core.TaskManager
{
  internal class ChangeHandlerTaskRunner : Solrovia.Unison.Common.Tasks.TaskManager, IChangeHandlerTaskRunner
  {
    /// <summary>
    /// The name includes the root node name so runners for different drivers can be told apart in
    /// logs.
    /// </summary>
    public ChangeHandlerTaskRunner(IDriverContextInfo details) : base(100, "HandlerTaskManager: " + details.RootNodeName)
    {
    }

    /// <summary>
    /// Used when legacy code hasn't been abstracted enough to make use of dependency injection
    /// </summary>
    internal ChangeHandlerTaskRunner() : base(100, "ChangeHandlerTaskRunner") { }
  }
}
