/*
 * Runs a growing list of work items in batches on a timer registered with the device. Each tick
 * first calls TasksInit once, then handles up to BatchSize items between BeginBatch and EndBatch,
 * and adds the elapsed time to TotalRunTime. When no item was taken in a tick, the task either
 * finishes or goes idle. An exception on any step takes the abort path. Both finishing and
 * aborting set Finished, remove the timer and clear the list. Subclasses supply DoTask and may
 * override the hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNETEC.Threading;

namespace WELNETEC.Devices
{
    public abstract class DeviceTask<TDevice,TData>: DeviceContext<TDevice> where TDevice : BaseDevice where TData : class
    {
        public DeviceTask(TDevice pDevice, int iIntervallMilliseconds, int iBatchSize) : base(pDevice)
        {
            CurrentTaskIndex = -1;

            TotalRunTime = new TimeSpan();
            Tasks = new List<TData>();

            this.BatchSize = iBatchSize;
            AllowFinish = true;


            // Registration happens during construction, so ticks can arrive as soon as the device
            // runs timers, even before any task has been added.
            Device.AddTimer(ProcessTasks, iIntervallMilliseconds);
        }

        public DeviceTask(TDevice pDevice)
            : this(pDevice, 200, 50)
        {
        }

        public event EventHandler OnFinished;

        protected virtual void Cleanup()
        {
            Device.RemoveTimer(ProcessTasks);

            Tasks.Clear();
        }

        public TData AddTask(TData pTask)
        {
            Tasks.Add(pTask);

            return pTask;
        }

        private TData GetNextTask()
        {
            // CurrentTaskIndex starts at -1, so the first call moves it to 0 and returns the first
            // added item.
            if (CurrentTaskIndex + 1 >= Tasks.Count)
                return null;
            else
            {
                CurrentTaskIndex++;
                return this.CurrentTask;
            }
        }

        bool m_bFirstRun = true;

        private void ProcessTasks()
        {

            if (Finished)
                return;

            int iRunCounter = BatchSize;
            TData pTask = null;

            try
            {
                // The flag is cleared only after TasksInit returns. If TasksInit throws, the abort
                // path ends the task.
                if (m_bFirstRun)
                {
                    TasksInit();
                    m_bFirstRun = false;
                }


                // A suspended task skips its batch, so pTask stays null and the finish check
                // further down leads to OnIdle.
                if (NextTask != null && !Suspended)
                {
                    DateTime dtStart = DateTime.UtcNow;

                    // begin batch
                    BeginBatch();

                    // execute tasks inside batch untill stopcondition
                    while (iRunCounter-- > 0)
                    {
                        pTask = GetNextTask();

                        if (pTask == null)
                            break;

                        HandleTask(pTask);
                    }

                    // end batch, accumulate runtime
                    TimeSpan bDBGTime = TotalRunTime;
                    // The batch time is added before EndBatch so that hooks such as progress
                    // reporting see it. The line after EndBatch then recomputes from the saved
                    // start. For example, with 2 s already run, a 0.5 s batch shows 2.5 s during
                    // EndBatch, and a 0.1 s EndBatch leaves 2.6 s.
                    TotalRunTime += (DateTime.UtcNow - dtStart);
                    EndBatch();

                    TotalRunTime = bDBGTime + (DateTime.UtcNow - dtStart);
                }


                // pTask is null only when no item was taken this tick. With 50 items and a batch
                // size of 50, the first tick runs all 50 and pTask still holds the last one. The
                // next tick finds NextTask null and only then finishes or goes idle. If
                // AllowFinish is false, items added later are picked up on later ticks.
                if (pTask == null)
                {
                    if (AllowFinish && !Suspended)
                        HandleFinished();
                    else
                        OnIdle();
                }
            }
            catch (Exception E)
            {
                // Exceptions from DoTask or any hook end the task here rather than propagating to
                // the timer.
                HandleAbort(E);
            }
        }

        private void HandleTask(TData pTask)
        {
            DoTask(pTask);

            FinishedTaskCount++;
        }

        private void HandleFinished()
        {
            // Finished is set first so that any tick arriving while the finish hooks run returns
            // at once.
            Finished = true;

            TasksFinished();

            if (OnFinished != null)
                OnFinished(this, EventArgs.Empty);


            // Cleanup clears Tasks, so TaskCount and GetPercentDone read 0 after finishing.
            this.Cleanup();
        }

        private void HandleAbort(System.Exception E)
        {
            AbortBatch(E);

            Finished = true;

            this.Cleanup();
        }

        public void CancelTask(string strMessage)
        {
            // Cancelling follows the same path as a failure, with the message wrapped in a new
            // exception.
            HandleAbort(new Exception(strMessage));
        }

        protected abstract void DoTask(TData pTask);

        protected virtual void AbortBatch(System.Exception E)
        {
        }

        protected virtual void TasksInit()
        {
        }

        protected virtual void TasksFinished()
        {
        }

        protected virtual void BeginBatch()
        {
        }

        protected virtual void EndBatch()
        {
        }

        protected virtual void OnIdle()
        {
        }

        public double GetTasksPerSecond()
        {
            // For example, 100 finished items over 4 s of run time gives 25.
            if (TotalRunTime.TotalSeconds != 0)
                return (FinishedTaskCount / TotalRunTime.TotalSeconds);

            return 0;
        }

        public double GetPercentDone()
        {
            // For example, 30 finished items out of 120 gives 0.25.
            if (TaskCount != 0)
                return (double)FinishedTaskCount / TaskCount;
            else
                return 0;
        }

        int CurrentTaskIndex
        {
            get;
            set;
        }

        protected TData CurrentTask
        {
            get
            {
                if (CurrentTaskIndex >= Tasks.Count)
                    return null;

                return Tasks[CurrentTaskIndex];
            }
        }

        protected TData NextTask
        {
            get
            {
                if (CurrentTaskIndex + 1 >= Tasks.Count)
                    return null;

                return Tasks[CurrentTaskIndex + 1];
            }
        }

        protected TimeSpan TotalRunTime
        {
            get;
            private set;
        }

        public int BatchSize
        {
            get;
            private set;
        }

        public bool Finished
        {
            get;
            private set;
        }

        public List<TData> Tasks
        {
            get;
            private set;
        }

        public bool Suspended
        {
            get;
            set;
        }

        public int TaskCount
        {
            get
            {
                return this.Tasks.Count;
            }
        }

        public int FinishedTaskCount
        {
            get;
            private set;
        }

        public bool AllowFinish
        {
            get;
            set;
        }
    }
}
