using Solrovia.Unison.Common.Tasks;

namespace Solrovia.Unison.Driver.Core.TaskManager
{
  /// <summary>
  /// The driver's ChangeHandlerTaskRunner, as the container hands it out.
  /// </summary>
  internal interface IChangeHandlerTaskRunner : ITaskRunner
  {
  }
}
