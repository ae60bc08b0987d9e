/*
 * Collects user-visible import messages and, after every change, pushes the whole list to the
 * command's ImportUserAccess Progress property, while also writing each message to the log
 * channel. Messages flagged as errors also toggle the ImportationFailure status on the command's
 * target. SetProgress forwards percentages straight to the command context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Status;
using SSMS.Schema.Commands;
using SSMS.Schema.Statuses;

namespace SSMS.Driver.Import
{
    public class ImportProgressReport
    {
        private readonly ILogChannel _log;
        private readonly ICommandContext _commandContext;
        /// <summary>
        /// Ordered message history; each report rewrites the stored Progress object with this full
        /// list.
        /// </summary>
        private readonly List<string> _progress = new List<string>();

        public ImportProgressReport(ILogChannel log, ICommandContext commandContext)
        {
            _log = log;
            _commandContext = commandContext;
        }

        public ILogChannel Log
        {
            get { return _log; }
        }

        public void SetProgress(int percentage)
        {
            _commandContext.ConfirmProgress(percentage);
        }

        public void ReplaceMessage(string progressString)
        {
            // Removes the most recent earlier message that starts with the new message's first
            // word, so a repeated counter overwrites one line. If none matches, LastOrDefault
            // yields null and Remove does nothing. Any earlier message sharing that first word can
            // be replaced, not only a previous progress line.
            string lastProgressString = _progress.LastOrDefault(s => s.StartsWith(progressString.Split(' ')[0]));
            _progress.Remove(lastProgressString);
            ReportMessage(progressString);
        }

        public void ReportMessage(string progressString, bool error = false)
        {
            _progress.Add(progressString);
            _commandContext.Modifier.SetObject<ImportUserAccess>(p => p.Progress, _progress).Commit();

            if (error)
            {
                DriverContext.Current
                    .StatusWriter()
                    .For(_commandContext.TargetContext)
                    .Toggle<SsmsServerStatuses>(
                        s => s.ImportationFailure,
                        progressString);
                _log.Error(progressString);
            }
            else
            {
                _log.Info(progressString);
            }
        }

        public void ReportException(string progressString, Exception ex, bool error = false)
        {
            // Only progressString enters the visible list; the full text, with the exception
            // message, each inner exception's string form and the outer stack trace, goes to the
            // status and the log.
            string totalInformation = progressString
                                    + " \n--- Exception -----\n" + ex.Message;

            var temp = ex;
            while (temp.InnerException != null)
            {
                totalInformation += "\n***" + temp.InnerException;
                temp = temp.InnerException;
            }
            totalInformation += "\n--- Stack Trace ---\n" + ex.StackTrace;

            _progress.Add(progressString);
            _commandContext.Modifier.SetObject<ImportUserAccess>(p => p.Progress, _progress).Commit();

            if (error)
            {
                DriverContext.Current
                    .StatusWriter()
                    .For(_commandContext.TargetContext)
                    .Toggle<SsmsServerStatuses>(
                        s => s.ImportationFailure,
                        totalInformation);
                _log.Error(totalInformation);
            }
            else
            {
                _log.Info(totalInformation);
            }
        }
    }
}
