namespace Solrovia.Unison.Common.Tasks
{
    public interface ITask
    {
        /// <summary>
        /// Set to signal that DoWork has something to do.
        /// </summary>
        TaskActivator Activator { get; }
        /// <summary>
        /// Do the work that needs to be done:
        /// Typically this will query a semaphore cache
        /// related to the task, or perform a batch update of data
        /// </summary>
        void DoWork();

        /// <summary>
        /// Called when the task is being started.
        /// Usually this is where any cache will be created.
        /// </summary>
        void OnStart();

        /// <summary>
        /// Called after a task runs, which indicates
        /// the task should release any locks it has, or
        /// clean up any resources it's using (ie; shutdown)
        /// </summary>
        void OnStop();
    }
}
