/*
 * Polls the database for tables whose rows changed after a stored version number, using a new data
 * context for each call. The cursor starts at 0, is moved only by SetCurrentVersion and goes back
 * to 0 through Reset. GetChanges does not advance the cursor itself. Any failure is logged and an
 * empty list returned, so a failed poll looks like "no changes" and the same version is asked for
 * again next time.
 */
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Solrovia.Unison.Driver.Core.Supervisors
{
    /// <summary>
    /// Monitors the history table and gets latest changes.
    /// </summary>
    internal class SupervisorHistoryMonitor
    {
        private readonly IUnisonDataContextFactory _dataContextFactory;

        //
        // Do not change the initial value below, or else the driver will not be able to find history changes.
        // Current value is based on how the history trigger works.
        // 
        private long _version = 0;

        public SupervisorHistoryMonitor(IUnisonDataContextFactory dbFactory)
        {
            _dataContextFactory = dbFactory;
            _version = 0;
        }

        public List<TableVersionInfo> GetChanges()
        {
            try
            {
                using (IUnisonDataContext dc = _dataContextFactory.NewContext())
                {
                    // ToList runs the query while the context is still open, before the using
                    // block disposes it.
                    return dc.SpGetTableVersions(_version).ToList();
                }
            }
            catch (SqlException ex)
            {
                // SqlClient reports a timeout as error number -2, so a timeout is logged as a
                // retryable warning and other SQL errors are logged as errors.
                if (ex.Errors.Cast<SqlError>().Any(x => x.Number == -2))
                {
                    SupervisorLog.Warning(
                        $"SQL DB Exception encountered when querying for changes for version #{ex.Number} ({ex.Message}) - Will Retry");
                }
                else
                {
                    SupervisorLog.Error(
                        $"Unhandled exception when querying for changes for version '{_version}'. Will retry.",
                        ex);
                }
                return new List<TableVersionInfo>();
            }
            catch (Exception ex)
            {
                SupervisorLog.Error($"Unhandled exception when querying for changes for version '{_version}'. Will retry.", ex);
                return new List<TableVersionInfo>();
            }
        }

        public void Reset()
        {
            _version = 0;
        }

        /// <summary>
        /// The caller must pass the highest version it has already handled, or the same changes
        /// come back again.
        /// </summary>
        public void SetCurrentVersion(long newVersion)
        {
            _version = newVersion;
        }
    }

}
