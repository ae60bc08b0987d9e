/*
 * Imports users from an SSM server into the driver, with user-access downloads blocked while it
 * runs. Execute first checks that the service exists and that the target node casts or clones to
 * an SsmsServer. It then blocks downloads and runs each importer in its list. Any exception
 * becomes a canceled result carrying the formatted message. The finally block waits four seconds
 * and then lifts the lock on every path, so the result is returned only after that.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Node;
using QUARIRIA.XMLSchemaLibrary;
using SSMS.Driver.Import;
using SSMS.Driver.Protocol;
using SSMS.Schema.Commands;
using SSMS.Schema.Nodes;
using SSMS.Schema.Properties;

namespace SSMS.Driver.Commands
{
    /// <summary>
    /// Executes the import of Access Control information from SSM, i.e. users
    /// </summary>
    public class ImportAccessExecutor
    {
        /// <summary>
        /// Executes the import of users from the server
        /// </summary>
        /// <param name="context">This driver command context object</param>
        /// <param name="details">The command details</param>
        /// <returns>A command result indicating success or failure</returns>
        public static ICommandResult Execute(ICommandContext context, ImportUserAccess details)
        {
            var log = DriverContext.Current.Log().GetChannel(nameof(ImportAccessExecutor));
            log.Info("Importing Access Control information started...");
            context.ConfirmProgress(1);
            var service = DriverContext.Current.GetQUARIRIAService();
            if (service == null)
            {
                log.Error("Can not import access control information as service is unavailable");
                return CommandResult.Canceled("No Service");
            }

            // The target node is read from the current snapshot by the command's target id, and a
            // null result is treated as the node not being an SSMS server.
            var ssmServer = DriverContext.Current.NodeSnapshot().Get().WithId(context.TargetContext).CastOrCloneTo<SsmsServer>();
            if (ssmServer == null)
            {
                log.Error("Can not import access control information as target node is not an SSMS Server");
                return CommandResult.Canceled(Resource.IncorrectNode);
            }
            long commandId = 0;
            // The block is set just before the try, so the finally always releases it; the earlier
            // checks return before blocking, so they have nothing to release.
            DriverContext.Current.BlockUserAccessDownloads();
            var progress = new ImportProgressReport(log, context);
            try
            {
                context.ConfirmProgress(20);

                // Stays null here and is passed to UserImporter as is.
                List<XML_CardHolder> cardHolders = null;

                var importers = new List<ISsmsImporter>()
                {
                    new UserImporter(progress, ssmServer, service, cardHolders, details.IncludeInactiveCards)
                };

                foreach (var importer in importers)
                {
                    importer.Import();
                }

                context.ConfirmProgress(100);
            }
            catch (SsmsException e)
            {
                var message = string.Format(Resource.ImportAccessExecutor_Error, e.FailureReason);
                progress.ReportMessage(message, true);
                return CommandResult.Canceled(message);
            }
            catch (Exception e)
            {
                // Only one level of inner exception is appended, on its own line.
                var tempMessage = e.Message;

                if (e.InnerException != null)
                {
                    tempMessage += Environment.NewLine + e.InnerException.Message;
                }

                var message = string.Format(Resource.ImportAccessExecutor_Error, tempMessage);
                progress.ReportMessage(message, true);
                return CommandResult.Canceled(message);
            }
            finally
            {
                // The pause runs on success and on failure alike, before the lock is released, so
                // every call that reaches the try takes at least four seconds.
                Thread.Sleep(4000);
                log.Info("Removing User Access Download Lock");
                // commandId is still 0 at this point, because nothing in this method assigns it.
                DriverContext.Current.AllowUserAccessDownloads(commandId);
            }
            log.Info("Importing access entities finished.");

            return CommandResult.Handled(string.Empty);
        }
    }
}
