/*
 * Schedules an executor under a string key for a given time, and dismisses it by key, returning an
 * ITaskExecutor.
 */
using System;

namespace Solrovia.Unison.Common.Tasks
{
   public interface ITaskScheduler
    {
        void ScheduleCommand(string key, DateTime activationTime, ITaskExecutor command);

        ITaskExecutor DismissCommand(string key);
    }
}
