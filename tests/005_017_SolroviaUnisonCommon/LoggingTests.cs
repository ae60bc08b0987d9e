using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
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
        [Fact]
        public void UdpLoggerSendsRecordAsJsonToTarget()
        {
            using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                ((UnisonLoggingTargets)UnisonLog.LogServiceProvider.GetRequiredService<IUnisonLoggingTargets>())
                    .SetUdpTargets(new System.Collections.Generic.List<IPEndPoint> { (IPEndPoint)receiver.Client.LocalEndPoint });
                receiver.Client.ReceiveTimeout = 15000;
                var category = "UdpTest" + Guid.NewGuid().ToString("N");

                using (UnisonLog.Custom(category).BeginScope("Job"))
                    UnisonLog.Custom(category).LogWarning("Door {Door} forced, code {#Code}", "D1", "1234");

                // Other tests log to the same targets at the same time: wait for this one's record.
                IPEndPoint from = null;
                JsonElement json;
                do
                    json = JsonDocument.Parse(Encoding.UTF8.GetString(receiver.Receive(ref from))).RootElement;
                while (json.GetProperty("Source").GetString() != category);
                Assert.Equal((int)LogLevel.Warning, json.GetProperty("DebugLevel").GetInt32());
                Assert.Equal("[Job]: Door D1 forced, code *****", json.GetProperty("Message").GetString());
                Assert.Equal("*****", json.GetProperty("Properties").GetProperty("#Code").GetString());
            }
        }

        [Fact]
        public void FileLoggerWritesOnlyCategoriesSetToLogToFile()
        {
            var written = "FileTest" + Guid.NewGuid().ToString("N");
            var skipped = "FileTest" + Guid.NewGuid().ToString("N");
            ((IUnisonLogger)UnisonLog.Custom(written)).Configure(c => c.LogToFile = true);
            UnisonLog.Custom(written).LogInformation("written to file");
            UnisonLog.Custom(skipped).LogInformation("not written");

            var file = WaitForLogFiles(written, 1).Single();
            Assert.Contains("INFO     written to file", WaitForText(file, "written"));
            Assert.Empty(Directory.GetFiles(UnisonFileSystem.GetLogsFolderPath(), skipped + "*"));
            File.Delete(file);
        }

        [Fact]
        public void FileLogWriterStartsNewFilePastMaxSize()
        {
            var source = "RollTest" + Guid.NewGuid().ToString("N");
            var writer = new UnisonFileLogWriter { MaxLogFileSize = 10 };
            writer.Enqueue(new DebugMessage { Source = source, Message = "first", TimeStamp = DateTimeOffset.Now });
            WaitForLogFiles(source, 1);
            // The file name carries the second it was opened in.
            Thread.Sleep(1100);
            writer.Enqueue(new DebugMessage { Source = source, Message = "second", TimeStamp = DateTimeOffset.Now });

            var files = WaitForLogFiles(source, 2).OrderBy(f => f).ToList();
            writer.Dispose();
            Assert.Contains("first", WaitForText(files[0], "first"));
            Assert.Contains("second", WaitForText(files[1], "second"));
            files.ForEach(File.Delete);
        }

        private static string WaitForText(string file, string text)
        {
            var content = string.Empty;
            for (var i = 0; i < 50 && !content.Contains(text); i++)
            {
                Thread.Sleep(100);
                using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    content = reader.ReadToEnd();
            }
            return content;
        }

        private static string[] WaitForLogFiles(string source, int count)
        {
            string[] files = new string[0];
            for (var i = 0; i < 50 && files.Length < count; i++)
            {
                Thread.Sleep(100);
                files = Directory.GetFiles(UnisonFileSystem.GetLogsFolderPath(), source + " [*].log");
            }
            Assert.Equal(count, files.Length);
            return files;
        }
    }
}
