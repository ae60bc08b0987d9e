using Microsoft.Extensions.Logging;

namespace Solrovia.Unison.Common.Logging.UnisonLogger;

/// <summary>
/// The logger handed out by the Unison logger factory. Its scopes are tagged with its category,
/// so records of other categories that share the scope stack leave them out; Configure sets the
/// category's filter settings.
/// </summary>
internal sealed class UnisonCategoryLogger : IUnisonLogger
{
   private readonly ILogger logger;
   private readonly IUnisonLoggerFactory factory;
   private readonly IUnisonLogFilterProvider filterProvider;

   public UnisonCategoryLogger(ILogger logger, string categoryName, UnisonLogCategory categoryType, IUnisonLoggerFactory factory, IUnisonLogFilterProvider filterProvider)
   {
      this.logger = logger;
      this.factory = factory;
      this.filterProvider = filterProvider;
      CategoryName = categoryName;
      CategoryType = categoryType;
   }

   public string CategoryName { get; }

   public UnisonLogCategory CategoryType { get; }

   public IUnisonLogger Configure(Action<UnisonLogFilterSettings>? configureOptions)
   {
      filterProvider.Configure(CategoryName, configureOptions);
      return this;
   }

   public bool TryGetConfiguration(out UnisonLogFilterSettings? configureOptions)
   {
      return filterProvider.TryGetSettings(CategoryName, out configureOptions);
   }

   /// <summary>
   /// The sub-category starts with this category's settings when it has none of its own.
   /// </summary>
   public IUnisonLogger CreateSubCategory(string subCategoryName)
   {
      var subCategory = (IUnisonLogger)factory.CreateLogger($"{CategoryName}/{subCategoryName}");
      if (!subCategory.TryGetConfiguration(out _) && TryGetConfiguration(out var settings))
         subCategory.Configure(s =>
         {
            s.LogLevel = settings!.LogLevel;
            s.LogToFile = settings.LogToFile;
         });
      return subCategory;
   }

   public IDisposable? BeginScope<TState>(TState state) where TState : notnull
   {
      return logger.BeginScope(new UnisonLogCategoryScope(CategoryName, state));
   }

   public bool IsEnabled(LogLevel logLevel)
   {
      return logger.IsEnabled(logLevel);
   }

   public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
   {
      logger.Log(logLevel, eventId, state, exception, formatter);
   }
}
