/*
 * Logging contracts: an ILogManager creates an ILogger for each category name, and each logger
 * hands out ILogChannel instances, untitled or titled, for writing at Debug, Info, Warning or
 * Error level; IDriverLogger offers only titled channels.
 */
namespace Solrovia.Unison.Common.Logger
{
    using System;

    /// <summary>
    /// The members carry implicit values from Trace as 0 up to None as 6.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Critical,
        None
    }

    /// <summary>
    /// The Log manager.
    /// </summary>
    public interface ILogManager
    {
        ILogger CreateLogger(string categoryName, int rootNodePk = 0);
    }

    public interface ILogger
    {
        int RootNodePk { get; }
        string Name { get; }
        bool Enabled { get; set; }
        bool LogToFile { get; set; }
        LogLevel MinimumLogLevel { get; set; }
        ILogChannel GetChannel();
        ILogChannel GetChannel(string title);
    }

    public interface ILogChannel
    {
        void Debug(string message);
        void Debug(string message, Exception exception);
        void Debug(string format, params object[] items);
        void Info(string message);
        void Info(string message, Exception exception);
        void Info(string format, params object[] items);
        void Warning(string message);
        void Warning(string message, Exception exception);
        void Warning(string format, params object[] items);
        void Error(string message);
        /// <summary>
        /// With a message and one Exception, C# picks this overload over the params form, because
        /// an exact parameter beats params expansion.
        /// </summary>
        void Error(string message, Exception exception);
        void Error(string format, params object[] items);
    }

    public interface IDriverLogger
    {
        ILogChannel GetChannel(string title);
    }
}
