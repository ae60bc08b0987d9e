/*
 * Reports a device task's progress and outcome through the method call's data object. The value -1
 * is sent at start and whenever finishing is not allowed or the task is suspended. Otherwise it
 * sends a percentage after each batch. While idle it resends after more than ten seconds, and it
 * ends with a handled or canceled response.
 */
using System;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    public abstract class MethodCallTask<TDevice,TData>:DeviceTask<TDevice,TData> where TDevice : BaseDevice where TData : class
    {
        public MethodCallTask(TDevice pDevice, MethodCallData pMethodCallData, int iIntervallMilliseconds, int iBatchSize)
            : base(pDevice, iIntervallMilliseconds, iBatchSize)
        {
            CallData = pMethodCallData;

            // The -1 is sent at construction, before any batch has run.
            CallData.MakeProgressResponse(-1);

            m_dtLastProgress = DateTime.UtcNow;
        }

        public MethodCallTask(TDevice pDevice, MethodCallData pMethodCallData)
            : this(pDevice, pMethodCallData, 200, 50)
        {
        }

        protected MethodCallData CallData
        {
            get;
            private set;
        }

        protected virtual string GetProgressResponse()
        {
            return string.Empty;
        }

 
        private void SendProgress()
        {
            // For example, with 30 of 120 items finished, the value is (int)(100 * 0.25) = 25.
            if (AllowFinish && !Suspended)
                CallData.MakeProgressResponse((int)(100 * GetPercentDone()), GetProgressResponse());
            else                
                CallData.MakeProgressResponse(-1, GetProgressResponse());

            m_dtLastProgress = DateTime.UtcNow;
        }

        protected override void EndBatch()
        {
            SendProgress();
        }

        protected override void OnIdle()
        {
            // Idle ticks come every timer interval, so this limits idle progress messages to one
            // per ten seconds.
            if ((DateTime.UtcNow - m_dtLastProgress).TotalSeconds > 10)
            {
                SendProgress();
            }
        }

        protected override void TasksFinished()
        {
            this.CallData.MakeHandledResponse(false);
        }

        protected override void AbortBatch(System.Exception E)
        {
            this.CallData.MakeCanceledResponse(E.Message, false);
        }

        DateTime m_dtLastProgress;
    }
}
