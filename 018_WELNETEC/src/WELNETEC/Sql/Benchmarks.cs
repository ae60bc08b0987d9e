/*
 * Creates a table whose name is unique to each SqlBenchmarker, then runs six timed SQL tests for
 * ten rounds on a background task. Each test reports when it starts, and again when it completes
 * with a score averaged over all its rounds so far. Every test returns elapsed milliseconds, which
 * RunTest stores in one TestResultHistory per TestCase. The fixed order matters: Insert creates
 * the rows that Select, Update and Network read, and Delete removes them before the next round
 * inserts again. The table is dropped in the finally block, even on cancellation or failure.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELNETEC.Support;
using WELNETEC.Support.Properties;

namespace WELNETEC.Sql
{
   public class TestType
   {
      public TestCase Test { get; set; }
      public string TestName { get; set; }
      public string TestDescription { get; set; }
   }

   public class TestResult : TestType
   {
      public int Score { get; set; }
   }

   /// <summary>
   /// Keeps every measured duration of one test and scores it against the normal duration fixed at
   /// construction.
   /// </summary>
   class TestResultHistory
   {
      public TestResultHistory(TestCase eTest, long iNormalTestDurationMS)
      {
         Test = eTest;
         NormalTestDuration = iNormalTestDurationMS;
         DurationMSHistory = new List<long>();
      }

      public void UpdateTestResult(long iTestDurationMS)
      {
         DurationMSHistory.Add(iTestDurationMS);
      }

      /// <summary>
      /// The score is normal × 100 / measured, rounded. For example, with a normal of 2200 ms, a
      /// 1100 ms run gives 200 and a 4400 ms run gives 50.
      /// </summary>
      private int CalculateScore(long iTestDurationMS)
      {
         //If test runs faster than Normal, it gets a higher score than 100
         //If test slower, it gets a lower score than 100
         //A Normal test gets a score of 100
         return (int)Math.Round((((decimal)(NormalTestDuration * 100)) / iTestDurationMS));
      }

      public TestCase Test { get; set; }
      long NormalTestDuration { get; set; }
      List<long> DurationMSHistory { get; set; }

      public long DurationMS
      {
         get
         {
            // Last() throws on an empty history, so Score is only valid after at least one
            // UpdateTestResult.
            return DurationMSHistory.Last();
         }
      }

      public int Score
      {
         get
         {
            return CalculateScore(DurationMS);
         }
      }

      public long AverageDurationMS
      {
         get
         {
            // Average yields a double, and the cast truncates it: runs of 1000 and 1001 ms give
            // 1000.
            return (long)DurationMSHistory.Average();
         }
      }

      public int AverageScore
      {
         get
         {
            return CalculateScore(AverageDurationMS);
         }
      }
   }

   public class SqlBenchmarker
   {
      const string TableNamePrefix = "BenchmarkData";

      SqlDatabase TargetDB { get; set; }
      Guid SourceGuid { get; set; }
      string TableName { get; set; }

      Dictionary<TestCase, TestResultHistory> TestResults { get; set; }

      IProgress<TestType> TestStarted { get; set; }
      IProgress<TestResult> TestCompleted { get; set; }

      CancellationToken CancelToken { get; set; }

      public SqlBenchmarker(string connectionString, SqlCredential credential = null)
      {
         TargetDB = new SqlDatabase(connectionString, credential);
         SourceGuid = Guid.NewGuid();
         // The Guid suffix gives each instance its own table, and SourceGuid also tags and filters
         // the rows it writes.
         TableName = string.Format("{0}_{1}", TableNamePrefix, SourceGuid);

         TestResults = new Dictionary<TestCase, TestResultHistory>();
      }

      private void InitDB()
      {
         // The resource is a format string whose {0} placeholder receives the table name.
         TargetDB.Exec(string.Format(Resources.Benchmarking_sql, TableName));
      }

      public async Task RunBenchmarksAsync(IProgress<TestType> testStarted, IProgress<TestResult> testCompleted, CancellationToken ct)
      {
         TestStarted = testStarted;
         TestCompleted = testCompleted;
         CancelToken = ct;

         // InitDB runs outside the try, so if creating the table fails, no DROP is attempted.
         InitDB();

         try
         {
            CancelToken.ThrowIfCancellationRequested();

            await Task.Run(() =>
            {
               // Each round runs the tests in this order because later tests work on the rows that
               // FillTable inserted.
               for (int i = 0; i < 10; i++)
               {
                  RunTest(TestCase.Insert, Resources.Benchmark_Insert, Resources.Benchmark_Insert_Desc, FillTable, 19000);
                  RunTest(TestCase.Select, Resources.Benchmark_Select, Resources.Benchmark_Select_Desc, ReadTable, 2200);
                  RunTest(TestCase.Update, Resources.Benchmark_Update, Resources.Benchmark_Update_Desc, UpdateTable, 1700);
                  RunTest(TestCase.CPU, Resources.Benchmark_CPU, Resources.Benchmark_CPU_Desc, TestCPU, 3500);
                  RunTest(TestCase.Network, Resources.Benchmark_Network, Resources.Benchmark_Network_Desc, TestNetwork, 3300);
                  RunTest(TestCase.Delete, Resources.Benchmark_Delete, Resources.Benchmark_Delete_Desc, EmptyTable, 1050);
               }
            }, ct);
         }
         finally
         {
            TargetDB.Exec(string.Format("DROP TABLE [{0}]", TableName));
         }
      }

      private void RunTest(TestCase eTest, string strName, string strDescription, Func<long> pTest, long iNormalTestDurationMS)
      {
         CancelToken.ThrowIfCancellationRequested();
         if(TestStarted != null)
         {
            TestStarted.Report(new TestType()
            {
               Test = eTest,
               TestName = strName,
               TestDescription = strDescription
            });
         }
         TestResultHistory pResultRecord = null;
         // A history is created on the first run of each TestCase, so the normal duration passed
         // on later calls is ignored.
         TestResults.TryGetValue(eTest, out pResultRecord);
         if(pResultRecord == null)
         {
            pResultRecord = new TestResultHistory(eTest, iNormalTestDurationMS);
            TestResults.Add(eTest, pResultRecord);
         }
         // The test runs synchronously here, and its elapsed milliseconds are appended to the
         // history.
         pResultRecord.UpdateTestResult(pTest());
         CancelToken.ThrowIfCancellationRequested();
         if(TestCompleted != null)
         {
            // The reported score is the average over all rounds so far, not the score of the
            // latest run.
            TestCompleted.Report(new TestResult()
            {
               Test = eTest,
               TestName = strName,
               TestDescription = strDescription,
               Score = pResultRecord.AverageScore
            });
         }
      }

      long FillTable()
      {
         var blob = SerializationTools.SerializeImage(Resources.GalleFen_Logo_183x63);

         var sw = new Stopwatch();

         sw.Start();

         for (int i = 0; i < 10_000; i++)
         {
            CancelToken.ThrowIfCancellationRequested();
            // i % 10 spreads the 10,000 rows over DataID 0–9, giving 1000 rows per id.
            TargetDB.Exec(string.Format(@"INSERT INTO [{0}] ([SourceGuid], [DataID], [Data]) VALUES (@p0, @p1, @p2)", TableName), SourceGuid, i % 10, blob);
         }

         sw.Stop();

         return sw.ElapsedMilliseconds;
      }

      long ReadTable()
      {
         var sw = new Stopwatch();

         sw.Start();

         // With only this instance's rows present, each DataID joins 1000 × 1000 × 1000 rows.
         // Across 10 ids that is 10^10, which is why COUNT_BIG returns a long.
         TargetDB.SelectScalar<long>(string.Format(@"SELECT COUNT_BIG(*) AS [value]
											FROM [{0}] AS [t0]
										 INNER JOIN [{0}] AS [t1] ON [t0].[DataID] = [t1].[DataID]
										 INNER JOIN [{0}] AS [t2] ON [t1].[DataID] = [t2].[DataID]
										 WHERE [t0].[SourceGuid] = @p0 AND DATALENGTH([t0].[Data]) > 10", TableName), default, default, SourceGuid);

         sw.Stop();

         return sw.ElapsedMilliseconds;
      }

      long TestCPU()
      {
         string strConnectionString = TargetDB.ConnectionString;

         // Each invocation opens its own SqlDatabase, so the parallel batches run on separate
         // connections.
         Action pAction = () =>
         {
            using (var db = new SqlDatabase(strConnectionString, TargetDB.Credential))
            {
               db.Exec(@"DECLARE @x DECIMAL(10,5)
									  DECLARE @i INT = 0
								     WHILE @i < 1000000
								     BEGIN
										SET @x=sin(rand())*cos(rand())*tan(rand())
										SET @i=@i+1
									  END");
            }
         };

         var oList = new List<int>();
         for(int i = 0; i<10; i++)
         {
            oList.Add(i);
         }

         //Create a stopwatch to time the tests
         var sw = new Stopwatch();
         sw.Start();

         // PLINQ chooses how many of the ten batches run at once, and ForAll returns only when all
         // of them finish.
         oList.AsParallel().ForAll(i =>
         {
            pAction();
         });

         sw.Stop();

         return sw.ElapsedMilliseconds;
      }

      long UpdateTable()
      {
         var sw = new Stopwatch();

         sw.Start();

         // Each round appends one byte to every blob of this instance, so the data grows from
         // round to round.
         TargetDB.Exec(string.Format(@"UPDATE [{0}] SET [Data] = [Data] + CAST(1 AS VARBINARY(MAX)) WHERE [SourceGuid] = @p0", TableName), SourceGuid);

         sw.Stop();

         return sw.ElapsedMilliseconds;
      }

      long TestNetwork()
      {
         var sw = new Stopwatch();
         sw.Start();

         // Transfers every blob of this instance to the client. Only the time matters; the
         // returned list is discarded.
         TargetDB.SelectList<byte[]>(string.Format(@"SELECT [Data] FROM [{0}] WHERE [SourceGuid] = @p0", TableName), default, SourceGuid);

         sw.Stop();

         return sw.ElapsedMilliseconds;
      }

      long EmptyTable()
      {
         var sw = new Stopwatch();

         sw.Start();

         // Removes this instance's rows, leaving the table empty for the next round's inserts.
         TargetDB.Exec(string.Format(@"DELETE FROM [{0}] WHERE [SourceGuid] = @p0", TableName), SourceGuid);

         sw.Stop();

         return sw.ElapsedMilliseconds;
      }

   }

}
