namespace WELNETEC.Sql
{
    using System;
    using System.Data.SqlClient;
    using WELNETEC.Threading;
    using System.Text.RegularExpressions;
    using System.Security;
    using Solrovia.Unison.Common.SmartMessaging.Utility;

    /// <summary>
    /// iErrorLevel and strMessage are passed on without checks in this file.
    /// </summary>
    public delegate void InfoMessageHandler(int iErrorLevel, string strMessage);
    /// <summary>
    /// ex carries the failure, if any, from the SqlThread run.
    /// </summary>
    public delegate void SqlCompleteHandler(SqlThread sender, Exception ex);
    /// <summary>
    /// percentage is passed as given, with no range enforced in this file.
    /// </summary>
    public delegate void SqlProgressHandler(SqlThread sender, int percentage, string info);

    public enum TestCase { Insert, Select, Update, CPU, Network, Delete }

    /// <summary>
    /// SqlThread is the base class for all Sql Database access threads.
    /// </summary>
    public abstract class SqlThread : WELNETEC.Threading.WorkerThread
	{
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns></returns>
        protected abstract string GetCommand();
        
        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        public string Connection { get; protected set; }

        /// <summary>
        /// Gets the credential.
        /// </summary>
        /// <value>
        /// The credential.
        /// </value>
        public SqlCredential Credential { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="SqlThread" /> is complete.
        /// </summary>
        /// <value>
        ///   <c>true</c> if complete; otherwise, <c>false</c>.
        /// </value>
        public bool Completed { get; private set; }

        /// <summary>
        /// Gets the last error.
        /// </summary>
        /// <value>
        /// The last error.
        /// </value>
        public Exception LastError { get; private set; }

        /// <summary>
        /// Occurs when [on progress].
        /// </summary>
        public event SqlProgressHandler OnProgress;

        /// <summary>
        /// Occurs when [on complete].
        /// </summary>
        public event SqlCompleteHandler OnComplete;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlThread" /> class.
        /// </summary>
        /// <param name="strName">Name of the string.</param>
        /// <param name="strConnection">The string connection.</param>
        /// <param name="pParent">The parent.</param>
        /// <param name="credential">The credential.</param>
        public SqlThread(string strName, string strConnection, WorkerThread pParent = null, SqlCredential credential = null) : base(strName, pParent)
		{
			Connection = strConnection;			
			// Debug output is off by default for SQL workers.
			AutoDebug = false;
			Credential = credential;
		}

        /// <summary>
        /// Mains the loop.
        /// </summary>
        protected override void MainLoop()
		{
			// Any exception, including one from GetCommand, is caught and passed to WorkCompleted
			// rather than escaping the thread.
			Exception Error = null;

			try
			{
				string sql = GetCommand();
				using (SqlDatabase db = new SqlDatabase(Connection, Credential))
				{
					// Server info messages, such as "10 percent processed", are routed to progress
					// reporting while the command runs.
					db.OnInfoMessage += new InfoMessageHandler(OnInfoMessage);
					db.Exec(sql);
				}
			}
			catch (Exception e)
			{
				Error = e;				
			}

			// Completion is signalled before Quit, so a waiting Start sees Completed and LastError
			// set.
			WorkCompleted(Error);
			Quit();
        }

        /// <summary>
        /// Called when [information message].
        /// </summary>
        /// <param name="iErrorLevel">The error level.</param>
        /// <param name="strMessage">The string message.</param>
        protected virtual void OnInfoMessage(int iErrorLevel, string strMessage)
		{
			// Only messages containing "<number> percent" produce progress. Other info messages
			// are dropped.
			Match match = Regex.Match(strMessage, @"(\d+) percent");
			int iPercent = 0;
			if (match != null && match.Success)
			{
				iPercent = int.Parse(match.Groups[1].Value);
				SendProgress(iPercent, strMessage);
			}
        }

        /// <summary>
        /// Sends the progress.
        /// </summary>
        /// <param name="iPercent">The i percent.</param>
        /// <param name="strMessage">The string message.</param>
        protected void SendProgress(int iPercent, string strMessage)
		{
			try
			{
                if (OnProgress != null)
				{                   
                    // Handlers get the thread proxy, not this object. An exception thrown by a
                    // handler is logged and never stops the worker.
                    OnProgress((SqlThread)GetThreadProxy(), iPercent, strMessage);
				}
			}
			catch (Exception e)
			{
				LogUnhandledException(e, "SendProgress");
			}
        }

        /// <summary>
        /// Called when [work completed].
        /// </summary>
        /// <param name="Error">The error.</param>
        protected virtual void WorkCompleted(Exception Error)
		{
			// These are set before OnComplete runs, so handlers and the waiting Start see the
			// final state.
			LastError = Error;
			System.Threading.Thread.MemoryBarrier();
			Completed = true;

			try
			{
                if (OnComplete != null)
				{                    
                    OnComplete((SqlThread)GetThreadProxy(), Error);
				}
			}
			catch (Exception e)
			{
				LogUnhandledException(e, "WorkCompleted");
			}
        }

        /// <summary>
        /// Starts the specified b wait for complete.
        /// </summary>
        /// <param name="bWaitForComplete">if set to <c>true</c> [b wait for complete].</param>
        /// <exception cref="System.Exception"></exception>
        public void Start(bool bWaitForComplete)
		{
			// Completed is reset first, so a restarted thread does not return at once from a
			// previous run.
			Completed = false;
			StartThread();

			if (bWaitForComplete)
			{
				// This polls every 100 ms. It also stops if the thread terminates without
				// completing, in which case no error is thrown.
				while (!Completed && !IsTerminated())
				{
					System.Threading.Thread.Sleep(100);
				}

				if (LastError != null)
				{
					// The worker's exception is rethrown on the caller's thread.
					throw LastError;
				}
			}
        }
    }
}
