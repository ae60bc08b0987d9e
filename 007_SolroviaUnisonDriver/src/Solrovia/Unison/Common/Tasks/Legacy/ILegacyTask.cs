using System;
using System.Threading;

namespace Solrovia.Unison.Common.Tasks.Legacy
{
    public interface ILegacyTask : IDisposable
    {
        /// <returns>True if task is to run against multiple 
        /// drivers, false if run against a single driver.
        /// </returns>
        bool IsConcurrent { get; }

        /// <summary>
        /// Signalled when DoWork should be called.
        /// </summary>
        WaitHandle ReadyToDoWork { get; }

        void OnStart();

        void OnStop();

        void DoWork();
    }
}
