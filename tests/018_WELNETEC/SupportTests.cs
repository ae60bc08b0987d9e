/*
 * Exercises WELNETEC support code. It covers worker threads that run timers, queued commands and
 * proxied calls on their own thread, error return from a proxied call, encrypted SQL credentials
 * in connection info, serialization round trips, and the SQL error when no server listens. Each
 * thread test ends by asking the thread to exit within Cap, so a hung worker fails the test
 * instead of outliving it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using WELNETEC.Sql;
using WELNETEC.Support;
using WELNETEC.Support.DatabaseConnection;
using WELNETEC.Threading;
using Xunit;

namespace Tests.WelnetecSupport
{
    public class SupportTests
    {
        /// <summary>Wide enough for a busy machine: a wait that reaches it has failed.</summary>
        private const int Cap = 60000;

        /// <summary>
        /// The proxy from GetThreadProxy is cast to this interface, so the proxied method must be
        /// reached through an interface.
        /// </summary>
        public interface ICounterThread
        {
            int WorkerThreadId();
        }

        public class CounterThread : WorkerThread, ICounterThread
        {
            public int Ticks;
            public readonly ManualResetEventSlim Ticked = new ManualResetEventSlim();

            public CounterThread() : base("CounterThread")
            {
                StartThread();
            }

            protected override void OnStartThread()
            {
                // The timer fires every 50 units. Interlocked keeps the count exact across
                // threads, and the event is set once, on the second tick, which shows the timer
                // repeats.
                AddTimer(() => { if (Interlocked.Increment(ref Ticks) == 2) Ticked.Set(); }, 50);
            }

            /// <summary>
            /// The attribute is expected to make a proxied call run on the worker thread while the
            /// caller waits for its result.
            /// </summary>
            [RunAndWaitInLocalThread]
            public int WorkerThreadId() => Thread.CurrentThread.ManagedThreadId;
        }

        public interface IFailingThread
        {
            int Fail();
        }

        public class FailingThread : WorkerThread, IFailingThread
        {
            public FailingThread() : base("FailingThread")
            {
                StartThread();
            }

            [RunAndWaitInLocalThread]
            public int Fail() => throw new InvalidOperationException("boom");
        }

        [Fact]
        public void WorkerThreadRunsTimersQueuedCommandsAndProxiedCalls()
        {
            var thread = new CounterThread();
            try
            {
                Assert.True(thread.Ticked.Wait(Cap));

                int queuedOn = 0;
                var done = new ManualResetEventSlim();
                // The queued command records which thread ran it. The test waits for it before
                // calling through the proxy.
                thread.GetThreadQueue().AddCommand((ThreadQueue.QueueCommand)(() => { queuedOn = Thread.CurrentThread.ManagedThreadId; done.Set(); }));
                Assert.True(done.Wait(Cap));

                var proxiedOn = ((ICounterThread)thread.GetThreadProxy()).WorkerThreadId();
                // Proxied and queued work are expected to share the worker thread, which is not
                // the test thread.
                Assert.Equal(queuedOn, proxiedOn);
                Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, proxiedOn);
            }
            finally
            {
                Assert.True(thread.ExitThread(Cap));
            }
        }

        [Fact]
        public void ProxiedRunAndWaitCallThatThrowsReturnsTheErrorToTheCaller()
        {
            var thread = new FailingThread();
            try
            {
                // The proxied call runs on a pool thread, so a call that never returns is caught
                // by the Cap wait instead of blocking the test.
                var call = Task.Run(() => ((IFailingThread)thread.GetThreadProxy()).Fail());
                Assert.True(((IAsyncResult)call).AsyncWaitHandle.WaitOne(Cap), "proxied call never returned");
                // Only the message is pinned, since the exception may arrive wrapped. "boom" must
                // appear somewhere in its text.
                var ex = Assert.ThrowsAny<Exception>(() => call.GetAwaiter().GetResult());
                Assert.Contains("boom", ex.ToString());
            }
            finally
            {
                Assert.True(thread.ExitThread(Cap));
            }
        }

        [Fact]
        public void ServerConnectionKeepsSqlLoginEncryptedAndHandsItOutAsCredential()
        {
            // The main string carries a SQL login, while the log string uses integrated security,
            // which has no credential to keep.
            var info = new ServerDatabaseConnectionInfo(
                "Data Source=dbserver;Initial Catalog=UnisonMain;User ID=unison;Password=S3cret",
                "Data Source=dbserver;Initial Catalog=UnisonLog;Integrated Security=True");

            // The password must appear in neither the exposed main string nor the serialized form.
            Assert.DoesNotContain("S3cret", info.MainConnectionString);
            Assert.DoesNotContain("S3cret", info.Serialize());
            var read = ServerDatabaseConnectionInfo.Deserialize(info.Serialize());

            Assert.Equal("Data Source=dbserver;Initial Catalog=UnisonMain", read.MainConnectionStringWithoutUserAndPassword);
            Assert.Equal("unison", read.MainConnectionCredential.UserId);
            Assert.Null(read.LogConnectionCredential);
            // Putting the credential back into the stripped string recovers the original password.
            var embedded = new SqlConnectionStringBuilder(LegacyTools.EmbedCredentialInConnectionString(read.MainConnectionStringWithoutUserAndPassword, read.MainConnectionCredential));
            Assert.Equal("S3cret", embedded.Password);
        }

        [Fact]
        public void SerializationToolsRoundTripListsAndDictionaries()
        {
            // Lists compare in order, so the round trip must keep 3, 1, 2 as given.
            var list = new List<int> { 3, 1, 2 };
            Assert.Equal(list, SerializationTools.DeserializeString<List<int>>(SerializationTools.SerializeObject(typeof(List<int>), list)));

            var map = new Dictionary<int, int> { [100] = 5, [301] = 7 };
            Assert.Equal(map, SerializationTools.DeserializeString<Dictionary<int, int>>(SerializationTools.SerializeObject(typeof(Dictionary<int, int>), map)));
        }

        [Fact]
        public void SqlToolFailsWithSqlErrorWhereNoServerListens()
        {
            int port;
            // A free port is found and then released, so nothing listens on it when the connection
            // is tried.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // Connect Timeout=3 bounds how long the attempt runs before SqlException is thrown.
            Assert.Throws<SqlException>(() => SqlTool.GetSqlServerVersion($"Data Source=tcp:{IPAddress.Loopback},{port};Initial Catalog=UnisonMain;Integrated Security=True;Connect Timeout=3"));
        }
    }
}
