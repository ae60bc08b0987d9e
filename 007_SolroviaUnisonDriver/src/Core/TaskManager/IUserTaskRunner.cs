using Solrovia.Unison.Common.Tasks;

namespace Solrovia.Unison.Driver.Core.TaskManager
{
  /// <summary>
  /// The driver's UserTaskRunner, as the container hands it out.
  /// </summary>
  internal interface IUserTaskRunner : ITaskRunner
  {
  }
}
