/*
 * Hands a single value from a producer thread to waiting consumers: SetResult stores it once and
 * pulses every waiter on a private lock, while Result, Wait and ResultWithTimeout block in
 * WaitForResultToBeSet until the value arrives or a timeout lapses.
 */
using System;
using System.Threading;
using SSMS.Schema.Properties;

namespace SSMS.Driver.Protocol
{
    
    public class AsyncResultHandler<T> : IAsyncResult<T>
    {
        T _result;
        bool _resultSet;
        private readonly object _resultLock = new object();
      
        public AsyncResultHandler()
        {
            _result = default(T);
            _resultSet = false;
        }
       
        public T Result
        {
            get
            {
                WaitForResultToBeSet();
                return _result;
            }
        }

        public bool ResultIsAvailable
        {
            get { return _resultSet; }
        }


        public bool Wait(int timeout)
        {
            return WaitForResultToBeSet(timeout);
        }


        /// <summary>
        /// Throws TimeoutException when the wait ends with no result set.
        /// </summary>
        public T ResultWithTimeout(int timeout)
        {
            if(WaitForResultToBeSet(timeout))
            {
                return _result;
            }
            throw new TimeoutException(Resource.TimeoutException);
        }

        /// <summary>
        /// A second call throws, so a handler holds one result for its whole life.
        /// </summary>
        public void SetResult(T result)
        {
            if (_resultSet)
            {
                throw new InvalidOperationException("Result already set");
            }

            lock (_resultLock)
            {
                _result = result;
                _resultSet = true;
                Monitor.PulseAll(_resultLock);
            }
        }

        /// <summary>
        /// A timeout of zero or less waits without limit, so Wait(0) blocks until SetResult runs; a
        /// positive timeout returns false if no result was set when it ends.
        /// </summary>
        protected bool WaitForResultToBeSet(int timeout = 0)
        {
            if (_resultSet)
            {
                return true;
            }

            lock (_resultLock)
            {
                if (_resultSet)
                {
                    return true;
                }
                if(timeout > 0)
                {
                    Monitor.Wait(_resultLock, timeout);
                }
                else
                {
                    Monitor.Wait(_resultLock);
                }
                return _resultSet;
            }

        }
    }
}
