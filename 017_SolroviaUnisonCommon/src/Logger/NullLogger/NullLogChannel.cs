/*
 * Gives each of the twelve logging methods an empty body, so messages, exceptions and format
 * arguments at every level are dropped. The format overloads never call string.Format, so a
 * malformed format string raises no error here.
 */
using System;

namespace Solrovia.Unison.Common.Logger.NullLogger
{
    internal class NullLogChannel : ILogChannel
    {
        public void Debug(string message)
        {
        }

        public void Debug(string message, Exception exception)
        {
        }

        public void Debug(string format, params object[] items)
        {
        }

        public void Info(string message)
        {
        }

        public void Info(string message, Exception exception)
        {
        }

        public void Info(string format, params object[] items)
        {
        }

        public void Warning(string message)
        {
        }

        public void Warning(string message, Exception exception)
        {
        }

        public void Warning(string format, params object[] items)
        {
        }

        public void Error(string message)
        {
        }

        public void Error(string message, Exception exception)
        {
        }

        public void Error(string format, params object[] items)
        {
        }
    }
}
