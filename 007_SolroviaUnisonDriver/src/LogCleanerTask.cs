/*
 * Runs as a timer task that deletes old driver log files once a day at a configured time. Each
 * pass reads the root node's device settings from the database, stops if cleanup is disabled or
 * the local hour and minute differ from the configured cleanup time, then scans the logs folder.
 * It deletes files whose name carries this node's pk and a date older than the retention days. Any
 * exception from a pass is caught and logged in WorkAction, and a failed delete is logged per file
 * without stopping the scan.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Solrovia.Unison.Common.FileSystem;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Task for deleting old logs.
    /// </summary>
    internal class LogCleanerTask : TimerTask
    {
        private readonly IUnisonDataContextFactory _dataContextFactory;
        private readonly IDriverContextInfo _driverContextInfo;
        private readonly ILogger _log;

        /// <summary>
        /// Initializes a new instance of <see cref="LogCleanerTask"/>.
        /// </summary>
        /// <param name="dataContextFactory">DB context factory.</param>
        /// <param name="driverContextInfo">DriverContextInfo.</param>
        /// <param name="coreDriverContext">Driver context providing the logger for reporting.</param>
        public LogCleanerTask(IUnisonDataContextFactory dataContextFactory, IDriverContextInfo driverContextInfo,
            CoreDriverContext coreDriverContext)
        {
            _driverContextInfo = driverContextInfo;
            _dataContextFactory = dataContextFactory;
            _log = coreDriverContext.Log();

            Interval = 20000;
            // WorkAction is the callback the timer base invokes; it wraps the whole pass so no
            // exception escapes it.
            OnWorkAction = WorkAction;
        }

        private void WorkAction()
        {
            try
            {
                CleanOldLogs();
            }
            catch (Exception exception)
            {
                _log.GetChannel().Error("LogCleanerTask failed to cleanup,  " + _driverContextInfo.RootNodeName,
                    exception);
            }
        }

        private void CleanOldLogs()
        {
            int deviceCleanupHour;
            int deviceCleanupMin;
            int keepLogs;

            //Get node information from the database
            using (var db = _dataContextFactory.NewContext())
            {
                // Settings are copied into locals here so the data context can be disposed before
                // any file work starts.
                var node = db.Nodes.FirstOrDefault(n => n.Pk == _driverContextInfo.RootNodePk);
                if (node == null) //Shouldn't happen, but better safe than sorry
                {
                    _log.GetChannel().Error("LogCleanerTask failed to find root node " + _driverContextInfo.RootNodeName);
                    return;
                }

                // When cleanup is disabled the pass ends before the clock check or any folder
                // access.
                if (node.Device.EnableCleanup == false)
                {
                    return;
                }

                // CleanupTime counts minutes from midnight; for example 135 gives hour 2 and
                // minute 15.
                deviceCleanupHour = node.Device.CleanupTime / 60;
                deviceCleanupMin = node.Device.CleanupTime % 60;
                keepLogs = node.Device.KeepLogs;
            }

            //See if its the right time to run
            if (DateTime.Now.Hour != deviceCleanupHour)
            {
                return;
            }

            // The hour and minute must both equal the local clock, otherwise nothing is scanned.
            if (DateTime.Now.Minute != deviceCleanupMin)
            {
                return;
            }
 
            //look for old log files
            var logPath = UnisonFileSystem.GetLogsFolderPath();

            // The message goes to every logger registered with the log setting monitor, not only
            // this task's logger.
            foreach (var logger in DriverContext.Current.GetLoggers())
            {
                logger.GetChannel().Info("LogCleanerTask Searching <" + logPath + "> for " + _log.Name + " files");
            }

            if (!Directory.Exists(logPath))
            {
                return;
            }

            // Word boundaries keep the match to a standalone yyyy-MM-dd run; only the first match
            // in the full path is used.
            var dateRegex = new Regex(@"\b\d{4}\-\d{2}-\d{2}\b");

            // Square brackets are not wildcards here, so for pk 7 this matches names containing
            // "[7][", then anything, then "].log".
            var searchPattern = $"*[{_log.RootNodePk}][*].log*";
            
            foreach (var logFilePath in Directory.GetFiles(logPath, searchPattern))
            {
                var dateMatchCount = dateRegex.Matches(logFilePath);
                //get the date from the log, and see if it exists
                if (dateMatchCount.Count > 0 && DateTime.TryParseExact(dateMatchCount[0].Value, "yyyy-MM-dd", null,
                    System.Globalization.DateTimeStyles.None, out var logfileDate))
                {
                    // The parsed date is midnight of that day and Days truncates; with keepLogs
                    // 30, 31 whole days deletes while 30 days 23 hours is kept.
                    var timeSinceLogCreation = DateTime.Now - logfileDate;
 
                    if (timeSinceLogCreation.Days > keepLogs)
                    {
                        _log.GetChannel().Info("LogCleanerTask Deleting " + logFilePath);
                        //There are exceptions for this

                        try
                        {
                            // A delete that throws is logged and the loop moves on to the next
                            // file.
                            File.Delete(logFilePath);
                        }
                        catch (Exception ex)
                        {
                            _log.GetChannel().Error("LogCleanerTask running for " + _driverContextInfo.RootNodeName +
                                                    " failed to delete file " + logFilePath, ex);
                        }
                        
                    }
                }
            }
        }
    }
}
