/*
 * Builds one log entry from the arguments of an ILogger.Log call through chained With* methods.
 * Structured state is copied into a property dictionary without the {OriginalFormat} template
 * entry, and keys starting with "#" are stored masked when MaskSecretValues is set. Scopes from
 * the external scope provider are taken only when they are UnisonLogCategoryScope values of the
 * same category. ToString joins a scope and event prefix with the message text, using
 * SecretLogValuesFormatter when masking is on. Masking is applied at copy time, so
 * MaskSecretValues must be set before WithState and WithScopeInformation.
 */
using Microsoft.Extensions.Logging;

using Solrovia.Unison.Common.Logging.UnisonLogger;

using System.Collections.Concurrent;
using System.Collections.ObjectModel;

namespace Solrovia.Unison.Common.Logging;
public class UnisonLogRecord<TState>
{
   /// <summary>
   /// Fixed when the record is created; LocalTimeStamp can later be replaced by a DateTimeOffset
   /// passed in the state under the key "LocalTimeStamp".
   /// </summary>
   public DateTimeOffset TimeStamp { get; } = DateTimeOffset.Now;
   public DateTimeOffset LocalTimeStamp { get; set; } = DateTimeOffset.Now;

   /// <summary>
   /// Concurrent dictionary keyed by property name; it keeps no order, so Properties sorts on every
   /// read.
   /// </summary>
   private readonly ConcurrentDictionary<string, object?> properties = new();
   private readonly List<object> scopes = new();
   /// <summary>
   /// Key under which structured log state carries the message template; it is excluded from
   /// properties and marks template-based scopes.
   /// </summary>
   private readonly string OriginalFormat = "{OriginalFormat}";
   private readonly string LocalTimeStampFormat = "LocalTimeStamp";
   private readonly string MaskedValue = "*****";

   private UnisonLogRecord(string categoryName)
   {
      CategoryName = categoryName;
   }

   public static UnisonLogRecord<TState> Create(string categoryName)
   {
      var record = new UnisonLogRecord<TState>(categoryName);
      return record;
   }

   public bool MaskSecretValues { get; set; }
   public string CategoryName { get; }
   public EventId EventId { get; private set; }
   public LogLevel LogLevel { get; private set; }
   /// <summary>
   /// Builds a new snapshot on each read, sorted by key, with values turned into strings and null
   /// values kept as null.
   /// </summary>
   public IReadOnlyDictionary<string, string?> Properties => new ReadOnlyDictionary<string, string?>(properties.OrderBy(kvp => kvp.Key).ToDictionary(kvp => kvp.Key, kvp => kvp.Value?.ToString()));
   /// <summary>
   /// Each scope is turned into a string, in the order the scopes were added.
   /// </summary>
   public IReadOnlyCollection<string> Scopes => scopes.Select(s => s.ToString()).ToList()!.AsReadOnly();

   public Exception? Exception { get; private set; }
   /// <summary>
   /// Gives, for example, "System.InvalidOperationException: text", or an empty string when no
   /// exception is attached.
   /// </summary>
   public string ExceptionMessage
   {
      get
      {
         if (Exception is not null)
            return Exception!.GetType().FullName + ": " + Exception!.Message;
         return string.Empty;
      }
   }

   public string ExceptionString
   {
      get
      {
         if (Exception is not null)
            return Exception!.ToString()!;
         return string.Empty;
      }
   }

   /// <summary>
   /// Adds event id information to the log record
   /// </summary>
   /// <param name="eventId">The log event identifier</param>
   /// <returns></returns>
   public UnisonLogRecord<TState> WithEventId(EventId eventId)
   {
      EventId = eventId;
      return this;
   }
   private TState State { get; set; } = default!;
   /// <summary>
   /// Adds state (state) information and extracts the properties from the state (parameters) of the log message if they are available.
   /// </summary>
   /// <param name="state">The log message state</param>
   /// <returns></returns>
   public UnisonLogRecord<TState> WithState(TState state)
   {
      // Only state that enumerates key/value pairs adds properties; any other state is only stored
      // for the message text.
      if (state is IEnumerable<KeyValuePair<string, object?>> dict)
      {
         AddPropertiesFromState(dict);
      }
      State = state;
      return this;
   }
   /// <summary>
   /// Adds log level information to the log record
   /// </summary>
   /// <param name="logLevel"></param>
   /// <returns></returns>
   public UnisonLogRecord<TState> WithLogLevel(LogLevel logLevel)
   {
      LogLevel = logLevel;
      return this;
   }
   /// <summary>
   /// On a repeated key the update delegate returns the stored value, so the first value wins:
   /// state Count=1 followed by a scope with Count=2 keeps 1. With masking on, keys starting with
   /// "#" are always stored as "*****".
   /// </summary>
   private void AddPropertiesFromState(IEnumerable<KeyValuePair<string, object?>> dict)
   {
      if (MaskSecretValues)
      {
         dict.Where(kvp => kvp.Key != OriginalFormat).ToList().ForEach(kvp =>
           {
              properties.AddOrUpdate(kvp.Key, kvp.Key.StartsWith("#") ? MaskedValue : kvp.Value, (k, v) =>
              {
                 if (!k.StartsWith("#"))
                    return v;
                 return MaskedValue;
              });
           });
      }
      else
      {
         dict.Where(kvp => kvp.Key != OriginalFormat).ToList().ForEach(kvp =>
           {
              properties.AddOrUpdate(kvp.Key, kvp.Value, (k, v) =>
              {
                 return v;
              });
           });
      }
      // FirstOrDefault yields a pair with a null Key when no entry matches, and the type check
      // keeps a value that is not a DateTimeOffset from overriding the timestamp.
      var localTimestamp = dict.FirstOrDefault(kvp => kvp.Key == LocalTimeStampFormat && kvp.Value is DateTimeOffset);
      if (localTimestamp.Key is not null)
         LocalTimeStamp = (DateTimeOffset)localTimestamp.Value!;
   }
   /// <summary>
   /// Adds exception to the log record
   /// </summary>
   /// <param name="ex"></param>
   /// <returns></returns>
   public UnisonLogRecord<TState> WithException(Exception ex)
   {
      Exception = ex;
      return this;
   }

   private Func<TState, Exception?, string> Formatter { get; set; } = default!;
   /// <summary>
   /// Adds a formatter to the log record if one is used to show the log message
   /// </summary>
   /// <param name="formatter"></param>
   /// <returns></returns>
   public UnisonLogRecord<TState> WithFormatter(Func<TState, Exception?, string> formatter)
   {
      Formatter = formatter;
      return this;
   }
   /// <summary>
   /// Adds all available scope information to the log record
   /// </summary>
   /// <param name="externalScopeProvider">The external scope provider</param>
   /// <returns></returns>
   public UnisonLogRecord<TState> WithScopeInformation(IExternalScopeProvider? externalScopeProvider)
   {
      if (externalScopeProvider is not null)
      {
         externalScopeProvider?.ForEachScope(ProcessScope, this);
      }
      return this;

   }
   /// <summary>
   /// Ignores scopes that are not UnisonLogCategoryScope or that belong to another category.
   /// Key/value scope state adds properties and is listed as a scope only when it carries a message
   /// template; any other state is listed when its string is not blank.
   /// </summary>
   private void ProcessScope(object scope, UnisonLogRecord<TState> record)
   {
      UnisonLogger.UnisonLogCategoryScope loggerScope;
      if (scope is UnisonLogger.UnisonLogCategoryScope)
         loggerScope = (UnisonLogger.UnisonLogCategoryScope)scope;
      else
         return;
      if (loggerScope.CategoryName != CategoryName)
         return;

      var scopeList = loggerScope.State as IEnumerable<KeyValuePair<string, object?>>;
      if (scopeList is not null)
      {
         AddPropertiesFromState(scopeList);
         if (scopeList.Any(kvp => kvp.Key == OriginalFormat))
         {
            AddScope(loggerScope.State);
         }
      }
      else
      {
         var scopeString = loggerScope.State.ToString();
         if (!string.IsNullOrWhiteSpace(scopeString))
            AddScope(loggerScope.State);
      }
   }
   private void AddScope(object scope)
   {
      scopes.Add(scope);
   }

   private string ToScopeAndEventString()
   {
      // Scopes "A" and "B" with a default EventId give "[A]/[B]: ", and no scopes with a default
      // EventId give an empty string.
      string scopeCategoryAndEventMessage = string.Join("/", Scopes.Select(s => $"[{s}]")) + (EventId == default ? string.Empty : $" #{EventId}#");
      if (!string.IsNullOrWhiteSpace(scopeCategoryAndEventMessage))
         return $"{scopeCategoryAndEventMessage}: ";
      return string.Empty;
   }

   private string ToMessageString()
   {
      // start with handling the message aka state message part
      string logMessage = string.Empty;
      // try to cast as enumerable
      var enumerable = State as IEnumerable<KeyValuePair<string, object?>>;
      // if the message contains parameters
      if (enumerable is not null && enumerable.Any(kvp => kvp.Key == OriginalFormat) && enumerable.Count() > 1 && MaskSecretValues)
      {
         var messageFormat = new SecretLogValuesFormatter(enumerable.First(kvp => kvp.Key == OriginalFormat).Value!.ToString()!);
         // Passes the argument values in state order, with the template entry removed.
         logMessage = messageFormat.Format(enumerable!.Where(kvp => kvp.Key != OriginalFormat).Select(kvp => kvp.Value).ToArray());
      }
      else
      {
         logMessage = State?.ToString() ?? string.Empty;
      }

      return logMessage;
   }
   public override string ToString()
   {
      return ToScopeAndEventString() + ToMessageString();
   }
}
