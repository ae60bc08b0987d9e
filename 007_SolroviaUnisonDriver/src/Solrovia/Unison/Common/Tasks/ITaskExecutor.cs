/*
 * A unit of work run by calling Execute, in the form ITaskScheduler schedules.
 */
namespace Solrovia.Unison.Common.Tasks
{
    public interface ITaskExecutor
    {
        void Execute();
    }
}
