/*
 * Hands out one cached ILogger per category name. Each one is a UnisonCategoryLogger that wraps
 * the framework logger of that name, carries a category type, and gets this factory and the filter
 * provider. Both public overloads call the private CreateLogger, so repeat calls for a name return
 * the same instance.
 */
using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

using Solrovia.Unison.Common.Logging.UnisonLogger;

namespace Solrovia.Unison.Common.Logging;

/// <summary>
/// Creates one IUnisonLogger per category name on top of the registered logger providers.
/// </summary>
public class UnisonLoggerFactory : IUnisonLoggerFactory
{
   private readonly ILoggerFactory loggerFactory;
   private readonly IUnisonLogFilterProvider filterProvider;
   private readonly ConcurrentDictionary<string, ILogger> loggers = new ConcurrentDictionary<string, ILogger>();

   public UnisonLoggerFactory(ILoggerFactory loggerFactory, IUnisonLogFilterProvider filterProvider)
   {
      this.loggerFactory = loggerFactory;
      this.filterProvider = filterProvider;
   }

   public ILogger CreateLogger(string categoryName)
   {
      return CreateLogger(categoryName, UnisonLogCategory.System);
   }

   public ILogger CreateLogger(UnisonLogCategory category)
   {
      return CreateLogger(category.ToString(), category);
   }

   private ILogger CreateLogger(string categoryName, UnisonLogCategory categoryType)
   {
      // The first call for a name fixes its category type. A plain string name is tagged System,
      // and a later enum call that produces the same name reuses that logger.
      return loggers.GetOrAdd(categoryName, name => new UnisonCategoryLogger(loggerFactory.CreateLogger(name), name, categoryType, this, filterProvider));
   }
}
