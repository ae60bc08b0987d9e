/*
 * Category logger for the UDP provider; all its behaviour comes from UnisonLoggerBase, which
 * receives the category name, a configuration getter, the shared UDP writer and the scope
 * provider.
 */
using Microsoft.Extensions.Logging;

namespace Solrovia.Unison.Common.Logging.UnisonUdpLogger;

internal sealed class UnisonUdpLogger : UnisonLoggerBase<UnisonUdpLoggerConfiguration>
{
   public UnisonUdpLogger(string categoryName, Func<UnisonUdpLoggerConfiguration> getConfig, IUnisonLogWriterAsync<UnisonUdpLoggerConfiguration> writer, IExternalScopeProvider externalScopeProvider) : base(categoryName, getConfig, writer, externalScopeProvider)
   {
   }
}
