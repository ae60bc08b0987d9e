/*
 * Thread-safe list of handler tasks that mirrors each addition and removal into an ITaskRunner.
 * Both happen under one lock, so the list and the runner stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Tasks;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal class HandlerTaskList<T>
        where T: IHandlerTask
    {
        private readonly List<T> _tasks = new List<T>();
        private readonly object _taskLock = new object();
        private readonly ITaskRunner _runner;

        public HandlerTaskList(ITaskRunner runner)
        {
            _runner = runner;
        }

        public void Add(T handlerTask)
        {
            lock (_taskLock)
            {
                // Rejects a task whose node Pk is already held by a stored task whose runtime type
                // is exactly T. The check runs before anything reaches the runner, so a rejected
                // task is never registered.
                if (_tasks.Any(t => t.Node.Pk == handlerTask.Node.Pk && t.GetType() == typeof(T)))
                {
                    throw new Exception(
                        $@"{typeof(T).Name} handler already registered for Node <{handlerTask.Node.Pk}>");
                }

                _tasks.Add(handlerTask);
                _runner.RegisterTask(handlerTask);
            }
        }

        public void Remove(T handlerTask)
        {
            lock (_taskLock)
            {
                // Unregisters from the runner only when the task was actually in the list, so a
                // second Remove of the same task does nothing.
                if (_tasks.Remove(handlerTask))
                    _runner.RemoveTask(handlerTask);
            }
        }

        public T Get(int targetPk)
        {
            lock (_taskLock)
            {
                // Returns the first task for that node Pk, or default(T) when there is none.
                return _tasks.FirstOrDefault(t => t.Node.Pk == targetPk);
            }
        }

        public void PulseAll()
        {
            lock (_taskLock)
            {
                // Sets the activation of every task held at the time of the call.
                _tasks.ForEach(t => t.SetActivation());
            }
        }
    }
}
