/*
 * Runs driver code inside try/catch wrappers that log any exception and then either rethrow it or
 * return false. LoggingException chooses the target logs from the exception type and from the
 * option set with SetLoggingOption. LogMessage then writes to the driver log channel, the static
 * SupervisorLog, or both. The driver channel is shared state set through SetDriverLogChannel, and
 * driver-only messages are dropped until it is set.
 */
using Solrovia.Unison.Common.Logger;
using SqlException = System.Data.SqlClient.SqlException;
using System;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using SupervisorLog = Solrovia.Unison.Common.Logger.SupervisorLog;

namespace Solrovia.Unison.Driver.Core
{
    internal class DriverLevelCodeHandler : IDriverLevelCodeHandler
    {
        #region DriverLevelCodeHandler Fields

        private ILogChannel _driverLogChannel;
        /// <summary>
        /// Both is the default, so without a SetLoggingOption call exceptions go to the driver
        /// channel and to the Supervisor log.
        /// </summary>
        private LoggingOption _loggingOption = LoggingOption.Both;
        #endregion

        #region IDriverLevelCodeHandler implementation

        public ILogChannel GetDriverLogChannel()
        {
            return _driverLogChannel;
        }

        public void SetDriverLogChannel(ILogChannel value)
        {
            _driverLogChannel = value;
        }

        public void SetLoggingOption(LoggingOption loggingOption)
        {
            _loggingOption = loggingOption;
        }

        public void Handle(Action userAction, string prefixMsg)
        {
            try
            {
                // Exceptions are logged and then rethrown by a bare throw, so callers still see
                // the original exception with its stack trace.
                userAction.Invoke();
            }
            catch (Exception e)
            {
                LoggingException(prefixMsg, e);
                throw;
            }
        }

        public bool Handle(Func<bool> userFunc, string prefixMsg, bool rethrow = true)
        {
            try
            {
                return userFunc.Invoke();
            }
            catch (Exception e)
            {
                LoggingException(prefixMsg, e);
                // With rethrow false the exception is logged and the method returns false. That is
                // the same result as a func that returns false, so callers can't tell the two
                // apart.
                if (rethrow)
                {
                    throw;
                }
            }

            return false;
        }

        /// <summary>
        /// Behaves like Handle with rethrow set to false.
        /// </summary>
        public bool HandleWithoutRethrow(Func<bool> userFunc, string prefixMsg)
        {
            try
            {
                return userFunc.Invoke();
            }
            catch (Exception e)
            {
                LoggingException(prefixMsg, e);
                return false;
            }
        }

        public bool HandleAndIgnoreNotImplementedException(Func<bool> userFunc, string prefixMsg)
        {
            try
            {
                return userFunc.Invoke();
            }
            catch (NotImplementedException)
            {
                throw;
            }
            catch (Exception e)
            {
                LoggingException(prefixMsg, e);
                throw;
            }

        }


        #endregion

        #region Local Methods

        /// <summary>
        /// This will throw the logging to : 
        /// 
        /// Catch SQL exception
        /// Both the Driver Log and the Supervisor Log will be triggered
        /// 
        /// For other exceptions, based on the logging options. 
        /// By default, it will pop to both Supvisor and Driver Log
        /// </summary>
        private void LoggingException(string prefixMsg, Exception e)
        {
            // When sql exception happened during the domain execution, we should trigger normal error logging by using Driver Level Log and Supervisor Log at the same time
            // Otherwise, when the driver log is down, we will not see the sql error in Supervisor log
            if (e is SqlException || e is DbEntityValidationException)
            {
                // The driver log gets only e.Message, while the Supervisor log gets e.ToString(),
                // which adds the type, stack trace and inner exceptions. SQL and entity validation
                // errors are logged as Error to both logs whatever _loggingOption is, even None.
                string driverLogMessage = $"{prefixMsg} Exception happened when executing driver level code. Exception: {e.Message}";
                string supervisorLogMessage = $"{prefixMsg} Exception happened when executing driver level code. Exception: {e}";
                LogMessage(LoggingOption.DriverLevelLog, LoggingLevel.Error, driverLogMessage);
                LogMessage(LoggingOption.SupervisorLog, LoggingLevel.Error, supervisorLogMessage);
            }
            else
            {
                // All other exceptions are logged at Warn level and follow _loggingOption.
                if (_loggingOption == LoggingOption.Both)
                {
                    string supervisorLogMessage = $"{prefixMsg} Exception happened when executing driver level code. Exception: {e}";
                    string driverLogMessage = $"{prefixMsg} Exception happened when executing driver level code. Exception: {e.Message}";

                    LogMessage(LoggingOption.DriverLevelLog, LoggingLevel.Warn, supervisorLogMessage);
                    LogMessage(LoggingOption.SupervisorLog, LoggingLevel.Warn, driverLogMessage);
                }
                else if (_loggingOption != LoggingOption.None)
                {
                    // With a single-target option, one message with the full exception text goes
                    // only to that log.
                    string logMessage = $"{prefixMsg} Exception happened when executing driver level code. Exception: {e}";
                    LogMessage(_loggingOption, LoggingLevel.Warn, logMessage);
                }
            }
        }

        private void LogMessage(LoggingOption loggingOption, LoggingLevel loggingLevel, string message)
        {
            // None writes nothing.
            if (loggingOption == LoggingOption.None)
            {
                return;
            }

            if (loggingOption == LoggingOption.DriverLevelLog)
            {
                // Driver-only messages are dropped while no channel has been set.
                if (GetDriverLogChannel() == null)
                {
                    return;
                }
                // Any level other than Info, Warn and Error is written as Debug.
                switch (loggingLevel)
                {
                    case LoggingLevel.Info:
                        GetDriverLogChannel().Info(message);
                        break;
                    case LoggingLevel.Warn:
                        GetDriverLogChannel().Warning(message);
                        break;
                    case LoggingLevel.Error:
                        GetDriverLogChannel().Error(message);
                        break;
                    default:
                        GetDriverLogChannel().Debug(message);
                        break;
                }
                return;
            }

            if (loggingOption == LoggingOption.SupervisorLog)
            {
                // SupervisorLog is static, so this path needs no channel and still works when the
                // driver log is unavailable.
                switch (loggingLevel)
                {
                    case LoggingLevel.Info:
                        SupervisorLog.Info(message);
                        break;
                    case LoggingLevel.Warn:
                        SupervisorLog.Warning(message);
                        break;
                    case LoggingLevel.Error:
                        SupervisorLog.Error(message);
                        break;
                    default:
                        SupervisorLog.Debug(message);
                        break;
                }

                return;
            }

            // Reached for Both or any other option value. The same message and level go to both
            // the driver channel and the Supervisor log.
            switch (loggingLevel)
            {
                    case LoggingLevel.Info:
                        GetDriverLogChannel().Info(message);
                        SupervisorLog.Info(message);
                        break;
                    case LoggingLevel.Warn:
                        GetDriverLogChannel().Warning(message);
                        SupervisorLog.Warning(message);
                        break;
                    case LoggingLevel.Error:
                        GetDriverLogChannel().Error(message);
                        SupervisorLog.Error(message);
                        break;
                    default:
                        GetDriverLogChannel().Debug(message);
                        SupervisorLog.Debug(message);
                        break;
            }

        }

        #endregion
    }
}
