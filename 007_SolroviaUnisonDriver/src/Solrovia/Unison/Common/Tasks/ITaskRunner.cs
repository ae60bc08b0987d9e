/*
 * Adds tasks to a runner and removes them from it; HandlerTaskList calls it as handler tasks come
 * and go.
 */
namespace Solrovia.Unison.Common.Tasks
{
    public interface ITaskRunner
    {
        void RegisterTask(ITask task);
        void RemoveTask(ITask task);
    }
}
