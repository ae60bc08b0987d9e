/*
 * Applies one culture to the process-wide defaults for new threads and to the calling thread, and
 * logs the change.
 */
using Logger = Solrovia.Unison.Common.Logger.SupervisorLog;
using System;
using System.Globalization;
using System.Threading;

namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// Set the thread culture info
    /// </summary>
    internal static class CultureInfoExtensions
    {
        public static void Apply(this CultureInfo cultureInfo)
        {
            try
            {
                Logger.Info($"Setting driver language to <{cultureInfo.Name}>");
                // The Default* properties only affect threads created later, so the current thread
                // is set separately below.
                CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
                CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                Thread.CurrentThread.CurrentCulture = cultureInfo;
            }
            catch (Exception e)
            {
                // A failure is logged as a warning and swallowed, so the caller carries on without
                // an exception.
                Logger.Warning($"Failed to set driver language to <{cultureInfo.Name}>", e);
            }
        }
    }
}
