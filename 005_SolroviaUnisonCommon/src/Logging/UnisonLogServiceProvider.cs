/*
 * Lazily builds one dependency-injection container with Unison's logging providers and keeps it in
 * a static field, so later Create calls reuse it instead of building another.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using Solrovia.Unison.Common.Logging.UnisonUdpLogger;

namespace Solrovia.Unison.Common.Logging;

public static class UnisonLogServiceProvider
{
   private static IServiceProvider? unisonLogServiceProvider;

   public static IServiceProvider Create()
   {
      return unisonLogServiceProvider ?? BuildLogServiceProvider();
   }

   private static IServiceProvider BuildLogServiceProvider()
   {
      
      // Every logger from this provider writes to the UDP, file, debug and OpenTelemetry
      // providers registered here.
      var serviceCollection = new ServiceCollection().AddLogging(builder =>
      {
         builder
             .AddUnisonUdpLogger()
             .AddUnisonFileLogger()
             .AddUnisonDebugLogger()
             .AddUnisonOpenTelemetryLogger();
             
      });

      var serviceProvider = serviceCollection.BuildServiceProvider();
      // Stored before returning so the next Create gets this provider rather than a second one
      // with its own set of logger providers.
      unisonLogServiceProvider = serviceProvider;
      return serviceProvider;
   }
}
