/*
 * Logger provider registered under the "UnisonUDP" alias. It creates one UnisonUdpLogWriter shared
 * by all its loggers and caches one UnisonUdpLogger for each category name.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Solrovia.Unison.Common.Logging.UnisonUdpLogger;

[ProviderAlias("UnisonUDP")]
public sealed class UnisonUdpLoggerProvider : UnisonLoggerProvider<UnisonUdpLoggerConfiguration>
{
   public UnisonUdpLoggerProvider(IOptionsMonitor<UnisonUdpLoggerConfiguration> config, IUnisonLoggingTargets unisonLoggingTargets)
      : base(config, new UnisonUdpLogWriter(config, unisonLoggingTargets))
   {
   }

   public override ILogger CreateLogger(string categoryName)
   {
      // A category name that was already requested returns the logger stored in Loggers, and each
      // new logger reads the current configuration through GetCurrentConfig.
      return Loggers.GetOrAdd(categoryName, name => new UnisonUdpLogger(name, GetCurrentConfig, Writer, ExternalScopeProvider));
   }
}
