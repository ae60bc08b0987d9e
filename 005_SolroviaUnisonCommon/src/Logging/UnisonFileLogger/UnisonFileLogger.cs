using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Solrovia.Unison.Common.Logging.UnisonFileLogger
{
    /// <summary>
    /// Logger supporting in-house debug messages and writing them into files (plain text, CSV). 
    /// </summary>
    internal sealed class UnisonFileLogger : UnisonLoggerBase<UnisonFileLoggerConfiguration>
    {
        public UnisonFileLogger(string categoryName,
                         Func<UnisonFileLoggerConfiguration> getConfig,
                         IUnisonLogWriterAsync<UnisonFileLoggerConfiguration> writer,
                         IExternalScopeProvider? externalScopeProvider)
            : base(categoryName,
                  getConfig,
                  writer,
                  externalScopeProvider)
        {
        }
    }

    /// <summary>
    /// Configuration of the UnisonFileLogger.
    /// </summary>
    public sealed class UnisonFileLoggerConfiguration : UnisonLoggerConfiguration
    {
        /// <summary>
        /// Creates a default configuration
        /// </summary>
        public UnisonFileLoggerConfiguration() { }
    }

    /// <summary>
    /// Logger provider for the <see cref="UnisonFileLogger"/>. It is using a shared <see cref="UnisonLogWriterAsync{TConfig}"/> and multiple instances
    /// of <see cref="UnisonFileLogger"/> sharing a single configuration of type <see cref="UnisonFileLoggerConfiguration"/>
    /// </summary>
    /// <remarks>
    /// Maintene a single instance of <see cref="UnisonFileLogWriter"/> and configuration
    /// because loggers are destroyed and reinitialized upon configuration changes.
    /// </remarks>
    [ProviderAlias("UnisonFile")]
    public sealed class UnisonFileLoggerProvider : UnisonLoggerProvider<UnisonFileLoggerConfiguration>
    {
        public UnisonFileLoggerProvider(
            IOptionsMonitor<UnisonFileLoggerConfiguration> config) : base(config, new UnisonFileLogWriter())
        {
        }
        /// <summary>
        /// One logger per category name. Repeated calls return the stored instance, and every
        /// logger shares the provider's single Writer.
        /// </summary>
        public override ILogger CreateLogger(string categoryName)
            => Loggers.GetOrAdd(categoryName, name =>
                new UnisonFileLogger(name, GetCurrentConfig, Writer, ExternalScopeProvider));
    }

    /// <summary>
    /// Log writer thas is writing messages into log file.
    /// If the logfile is older than today, then it is closed and new one gets a the new name.
    /// </summary>
    public class UnisonFileLogWriter : UnisonLogWriterAsync<UnisonFileLoggerConfiguration>
    {
        /// <summary>
        /// Log file path. If it is empty, logging writer got uninitialized mistakenly.
        /// </summary>
        public string LogFilePath { get; private set; } = string.Empty;

        /// <summary>
        /// Maximal size of the log file until it is closed.
        /// All other files hava name assigned which includes process name, message source, date and time.
        /// </summary>
        public int MaxLogFileSize { get; set; } = 10_000_000;

        /// <summary>
        /// Maintains log files to be written by different message sources.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, StreamWriter> logFiles
            = new System.Collections.Concurrent.ConcurrentDictionary<string, StreamWriter>();

        /// <summary>
        /// Log writer that is collecting debug messages from one or more (all) of the sources and put them into log file. 
        /// </summary>
        public UnisonFileLogWriter() { }

        /// <summary>
        /// Gets current log file name or empty string if no log file was yet created.
        /// </summary>
        public string LogFileName
        {
            get
            {
                if (string.IsNullOrEmpty(LogFilePath))
                    return string.Empty;
                return Path.GetFileName(LogFilePath);
            }
        }

        /// <summary>
        /// Writes a debug message into log file (StreamWriter) asynchronously.
        /// </summary>
        /// <param name="message">Debug message to be logged.</param>
        /// <param name="cancellationToken">Cancellation token to cancel the operation in progress.</param>
        /// <returns></returns>
        protected override async Task WriteAsync(DebugMessage message, CancellationToken cancellationToken = default)
        {
            try
            {
                // The source is sanitised before it becomes both the dictionary key and the
                // file-name prefix, so sources that differ only in invalid characters share one
                // file.
                var messageSource = GetValidFileName(message.Source);

                var logRecord = message.ToFileString();

                // Cancellation is checked only here, before any file is opened or written; the
                // awaits below do not take the token.
                if (cancellationToken.IsCancellationRequested)
                    return;

                // A new file is opened when the source has no writer yet or when the date in its
                // file name is not today. The cast relies on every stored writer wrapping a
                // FileStream.
                if (!logFiles.TryGetValue(messageSource, out StreamWriter writer) || !IsLogFileNameOfToday(((FileStream)writer.BaseStream).Name))
                {
                    // Releases the previous day's file handle before the replacement writer is
                    // stored under the same key.
                    if (writer != null)
                        Close(messageSource);

                    // LogFilePath and LogFileName show whichever source most recently opened a
                    // file, not one particular source.
                    LogFilePath = GetLogFileName(messageSource);
                    if (!Directory.Exists(Path.GetDirectoryName(LogFilePath)))
                        Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));

                    // Append mode, so reopening an existing path continues that file. AutoFlush
                    // pushes each line to the stream at once, so the BaseStream.Length check below
                    // counts it.
                    writer = new StreamWriter(LogFilePath, true, Encoding.UTF8);
                    writer.AutoFlush = true;

                    // If another call stored a writer for this source first, the update delegate
                    // keeps the stored one.
                    logFiles.AddOrUpdate(messageSource, writer,
                        (string f, StreamWriter s) => { return s; });

                    // A banner with process name, source and local time marks the start of each
                    // newly opened file.
                    await writer.WriteLineAsync(
                        $"\n------ {AppDomain.CurrentDomain.FriendlyName}/{messageSource}, {DateTime.Now} ------\n").ConfigureAwait(false);
                }

                await writer.WriteLineAsync(logRecord).ConfigureAwait(false);

                // Size rollover: closing removes the entry, so the next message for this source
                // opens a file with a new timestamp. The check runs after the write, so a file can
                // pass MaxLogFileSize by one record.
                if (writer.BaseStream.Length > MaxLogFileSize)
                    Close(messageSource);
            }
            catch
            {
                // No chance to print anything.
                // Logging can't throw exception. If something happen, just try to come to the next log entry. 
            }
        }

        /// <summary>
        /// Closes currently opened log files. Log entries are categorized according to the message source,
        /// so every source's log file is closed.
        /// </summary>
        protected override void Close()
        {
            // Keys are copied to a list first because Close(string) removes each entry from the
            // dictionary.
            logFiles.Select(kvp => kvp.Key).ToList()
                .ForEach(filename => { Close(filename); });

            logFiles.Clear();
        }

        private void Close(string filename)
        {
            // The finally block removes the entry and disposes the writer even when Close throws,
            // so a failed writer is never looked up again.
            if (logFiles.TryGetValue(filename, out StreamWriter writer))
            {
                try
                {
                    if (writer == null)
                        return;
                    writer.Close();
                }
                finally
                {
                    logFiles.TryRemove(filename, out StreamWriter toBeRemoved);
                    writer?.Dispose();
                }
            }
        }

        /// <summary>
        /// Expects the timestamp that GetLogFileName writes (yyyy-MM-dd_HH.mm.ss). A name without
        /// one counts as not today and forces a new file. The date is compared with local
        /// DateTime.Today, so rollover happens on the first message after local midnight.
        /// </summary>
        private bool IsLogFileNameOfToday(string file)
        {
            var regExp      = new System.Text.RegularExpressions.Regex(@"\d{4}-\d{2}-\d{2}_\d{2}.\d{2}.\d{2}");
            var match       = regExp.Match(file);
            var isValidDate = DateTime.TryParseExact(match.Value, "yyyy-MM-dd_HH.mm.ss", 
                                          System.Globalization.CultureInfo.InvariantCulture, 
                                          System.Globalization.DateTimeStyles.None, out var creationTime);

            return match.Success && isValidDate && (creationTime.Date == DateTime.Today);
        }

        private string GetLogFileName(string messageSource)
        {
            // The time resolves to the second, giving "Source [yyyy-MM-dd_HH.mm.ss].log". Two
            // opens for one source in the same second yield the same name, and append mode merges
            // them into one file.
            var logFileName = messageSource + DateTime.Now.ToString(" [yyyy-MM-dd_HH.mm.ss]");
            // The name is sanitised before Path.Combine so that the directory separators of the
            // folder path are not replaced.
            logFileName = GetValidFileName(logFileName);
            logFileName = Path.Combine(Unison.Common.FileSystem.UnisonFileSystem.GetLogsFolderPath(), logFileName + ".log");
            return logFileName;
        }
        /// <summary>
        /// Each character invalid in a file name on the current platform becomes '_'. The invalid
        /// set differs between Windows and Unix.
        /// </summary>
        private string GetValidFileName(string fileName)
        {
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '_');
            return fileName;
        }
    }
}
