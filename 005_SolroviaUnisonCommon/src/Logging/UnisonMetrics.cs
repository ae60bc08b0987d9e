/*
 * Gives static access to the UnisonAccessMetrics service resolved from
 * UnisonLog.LogServiceProvider.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Solrovia.Unison.Common.Logging;

public static class UnisonMetrics
{
   public static UnisonAccessMetrics AccessControl => UnisonLog.LogServiceProvider.GetService<UnisonAccessMetrics>()!;
}
