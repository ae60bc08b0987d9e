using System;
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// This class is used to write driver level log which gets logged to a driver log file.
    /// </summary>
    public interface IDriverLevelCodeHandler
    {
        /// <summary>
        /// This function is used to bind driver's log channel to call back driver's log channel whenever driver 
        /// wants to write driver level log to log file.
        /// </summary>
        /// <param name="logChannel">Driver's log channel instance. This will be passed to sitesup log service for writing driver level log.</param>
        void SetDriverLogChannel(ILogChannel logChannel);

        /// <summary>
        /// The logging option used to write driver level logs
        /// </summary>
        /// <param name="loggingOption">The value of enumeration used to specify the log options.</param>
        void SetLoggingOption(LoggingOption loggingOption);
        
        /// <summary>
        /// This function is used to handle driver if any exception is raised when it executes user code.
        /// It also writes that exception in the driver log file.
        /// </summary>
        /// <param name="userFunc">user defined function that driver needs to execute.</param>
        /// <param name="prefixMsg">Any message that should be written in log file before actual exception. It can be used to identify at which level driver has occurred.</param>
        /// <param name="rethrow">Whether this exception will be rethrown.</param>
        /// <returns>true if user function executed successfully, else false.</returns>
        bool Handle(Func<bool> userFunc, string prefixMsg, bool rethrow = true);

        /// <summary>
        /// This function is used to handle driver if any exception is raised when it executes user code.
        /// exception will be re-thrown and it will also be written in the driver log file. 
        /// </summary>
        /// <param name="userAction">user defined function that driver needs to execute.</param>
        /// <param name="prefixMsg">Any message that should be written in log file before actual exception. It can be used to identify at which level driver has occurred.</param>
        void Handle(Action userAction, string prefixMsg);

        /// <summary>
        /// This function is used to handle driver if any exception is raised when it executes user code.
        /// exception will not be re-thrown but it will also be written in the driver log file. 
        /// </summary>
        /// <param name="userFunc">user defined function that driver needs to execute.</param>
        /// <param name="prefixMsg">Any message that should be written in log file before actual exception. It can be used to identify at which level driver has occurred.</param>
        /// <returns></returns>
        bool HandleWithoutRethrow(Func<bool> userFunc, string prefixMsg);

        /// <summary>
        /// This function is used to handle driver if any exception is raised when it executes user code
        /// and ignore if it is NotImplementedException.
        /// exception will not be re-thrown unless the exception is the type of NotImplementedException. 
        /// </summary>
        /// <param name="userFunc">user defined function that driver needs to execute.</param>
        /// <param name="prefixMsg">Any message that should be written in log file before actual exception. It can be used to identify at which level driver has occurred.</param>
        /// <returns></returns>
        bool HandleAndIgnoreNotImplementedException(Func<bool> userFunc, string prefixMsg);
    }

    /// <summary>
    /// Enumeration of logging options. Bitwise value map:
    /// None = 0
    /// Driver level log = 1
    /// Supervisor level log = 2
    /// All Levels = 3 (bitwise or of Driver and Supervisor logs)
    /// </summary>
    public enum LoggingOption
    {
        /// <summary>
        /// Bit flags: Both is 1 | 2 = 3, so test single levels with a bitwise AND rather than
        /// equality.
        /// </summary>
        None = 0,
        DriverLevelLog = 1,
        SupervisorLog = 2,
        Both = DriverLevelLog | SupervisorLog
    }
}
