/*
 * Tests the Unison logging paths: a JSON record sent over UDP, the file logger's choice of
 * categories, and a file writer rolling over to a new file. The UDP and file-logger tests share
 * the process-wide UnisonLog service provider, and every test writes to the common logs folder
 * while other tests log at the same time. Each test therefore uses a GUID-suffixed category or
 * source, looks only for its own records and files, and deletes what it wrote. Every wait is
 * bounded by Cap: the roll-over test waits on a semaphore released by its own writer, and the
 * file-logger test polls the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Solrovia.Unison.Common.FileSystem;
using Solrovia.Unison.Common.Logging;
using Solrovia.Unison.Common.Logging.UnisonFileLogger;
using Xunit;

namespace Tests.Common
{
    public class LoggingTests
    {
        /// <summary>Wide enough for a busy machine: a wait that reaches it has failed.</summary>
        private const int Cap = 60000;

        [Fact]
        public void UdpLoggerSendsRecordAsJsonToTarget()
        {
            // Port 0 lets the OS pick a free port, and the bound endpoint then becomes the only
            // UDP target of the shared targets object.
            using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                ((UnisonLoggingTargets)UnisonLog.LogServiceProvider.GetRequiredService<IUnisonLoggingTargets>())
                    .SetUdpTargets(new System.Collections.Generic.List<IPEndPoint> { (IPEndPoint)receiver.Client.LocalEndPoint });
                // A missing record makes Receive throw a SocketException after Cap ms instead of
                // blocking forever.
                receiver.Client.ReceiveTimeout = Cap;
                var category = "UdpTest" + Guid.NewGuid().ToString("N");

                // The scope is expected to prefix the message as "[Job]: ". The '#'-named
                // placeholder is expected to be masked as "*****" in both the message and the
                // properties, while {Door} stays plain.
                using (UnisonLog.Custom(category).BeginScope("Job"))
                    UnisonLog.Custom(category).LogWarning("Door {Door} forced, code {#Code}", "D1", "1234");

                // Other tests log to the same targets at the same time: wait for this one's record.
                IPEndPoint from = null;
                JsonElement json;
                do
                    json = JsonDocument.Parse(Encoding.UTF8.GetString(receiver.Receive(ref from))).RootElement;
                while (json.GetProperty("Source").GetString() != category);
                // DebugLevel carries the LogLevel as its int value, here Warning.
                Assert.Equal((int)LogLevel.Warning, json.GetProperty("DebugLevel").GetInt32());
                Assert.Equal("[Job]: Door D1 forced, code *****", json.GetProperty("Message").GetString());
                Assert.Equal("*****", json.GetProperty("Properties").GetProperty("#Code").GetString());
            }
        }

        [Fact]
        public void FileLoggerWritesOnlyCategoriesSetToLogToFile()
        {
            // Two fresh categories are created, and only the first is switched to log to file.
            var written = "FileTest" + Guid.NewGuid().ToString("N");
            var skipped = "FileTest" + Guid.NewGuid().ToString("N");
            ((IUnisonLogger)UnisonLog.Custom(written)).Configure(c => c.LogToFile = true);
            UnisonLog.Custom(skipped).LogInformation("not written");
            UnisonLog.Custom(written).LogInformation("written to file");

            // One writer takes the records in order: once the second is in its file, the first
            // has been handled.
            string file = null;
            // SingleOrDefault throws when more than one file matches, so a stray second file for
            // the category fails the test here.
            WaitUntil(() => (file = LogFiles(written).SingleOrDefault()) != null && ReadText(file).Contains("written to file"));
            Assert.Contains("INFO     written to file", ReadText(file));
            // The glob matches any file whose name starts with the skipped category.
            Assert.Empty(Directory.GetFiles(UnisonFileSystem.GetLogsFolderPath(), skipped + "*"));
            File.Delete(file);
        }

        /// <summary>The writer under test, signalling each record it has handled.</summary>
        private sealed class SignallingFileLogWriter : UnisonFileLogWriter
        {
            /// <summary>
            /// The semaphore starts at zero and is released once per record, after the base write
            /// has finished, so each Wait returns only when that record has been handled.
            /// </summary>
            public readonly SemaphoreSlim Handled = new SemaphoreSlim(0);

            protected override async Task WriteAsync(DebugMessage message, CancellationToken cancellationToken)
            {
                await base.WriteAsync(message, cancellationToken).ConfigureAwait(false);
                Handled.Release();
            }
        }

        [Fact]
        public void FileLogWriterStartsNewFilePastMaxSize()
        {
            var source = "RollTest" + Guid.NewGuid().ToString("N");
            // The limit is small enough that the first record alone passes it, which forces the
            // second record into a new file.
            var writer = new SignallingFileLogWriter { MaxLogFileSize = 10 };
            try
            {
                writer.Enqueue(new DebugMessage { Source = source, Message = "first", TimeStamp = DateTimeOffset.Now });
                // The first record must be written before the second is queued.
                Assert.True(writer.Handled.Wait(Cap));
                // The file name carries the second it was opened in.
                Thread.Sleep(1100);
                writer.Enqueue(new DebugMessage { Source = source, Message = "second", TimeStamp = DateTimeOffset.Now });
                Assert.True(writer.Handled.Wait(Cap));
            }
            finally
            {
                // The writer is disposed before its files are listed, even when a wait fails.
                writer.Dispose();
            }

            // Sorting by name is expected to put the earlier file first, as files[0] is checked
            // for "first".
            var files = LogFiles(source).OrderBy(f => f).ToList();
            Assert.Equal(2, files.Count);
            Assert.Contains("first", ReadText(files[0]));
            Assert.Contains("second", ReadText(files[1]));
            files.ForEach(File.Delete);
        }

        /// <summary>
        /// Log files are named after their source followed by a bracketed part and ".log".
        /// </summary>
        private static string[] LogFiles(string source) => Directory.GetFiles(UnisonFileSystem.GetLogsFolderPath(), source + " [*].log");

        private static string ReadText(string file)
        {
            // FileShare.ReadWrite allows the read while a logger still holds the file open for
            // writing.
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// For the loggers the program sets up, which give no signal when a record is on disk.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            // The condition is polled every 50 ms, and the test fails with a message once Cap ms
            // have passed.
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(waited.ElapsedMilliseconds < Cap, "Gave up waiting after " + Cap + " ms.");
                Thread.Sleep(50);
            }
        }
    }
}
