using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Common.Tasks;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    /// <summary>
    /// IVersionedHandlerTask is a IHandlerTask that is running an IVersionedUpdateHandler
    /// this interface exposes the interface of it's Version component so the manager
    /// can selectively update them or mark them as out of sync based on ntfr messages etc.
    /// </summary>
    internal interface IVersionedHandlerTask : IHandlerTask, ITask
    {
        /// <summary>
        /// Version record the manager reads and marks unsynchronised for this task.
        /// </summary>
        IVersion CurrentVersion { get; }
    }
}
