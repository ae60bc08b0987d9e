using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Solrovia.Unison.Common.Logging;

/// <summary>
/// Static access to the platform's loggers. Every logger writes to the UDP target and, for
/// categories set to LogToFile, to a file of its own under the logs folder.
/// </summary>
public static class UnisonLog
{
   public const string ClientName = "Client";

   public static IServiceProvider LogServiceProvider => UnisonLogServiceProvider.Create();

   private static IUnisonLoggerFactory Factory => LogServiceProvider.GetRequiredService<IUnisonLoggerFactory>();

   public static ILogger Client => Custom(ClientName);

   public static ILogger Custom(string categoryName) => Factory.CreateLogger(categoryName);

   /// <summary>
   /// The supervisor of all instances of one driver type.
   /// </summary>
   public static ILogger DriverSupervisor(string driverTypeName) => Custom($"{driverTypeName} Supervisor");

   /// <summary>
   /// One driver instance, known by its name and root node.
   /// </summary>
   public static ILogger DriverInstance(string name, int rootNodePk) => Custom($"{name} ({rootNodePk})");
}
