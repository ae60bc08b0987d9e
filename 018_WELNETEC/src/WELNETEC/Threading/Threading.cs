using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.Threading
{
	/// <summary>
	/// Handler for a timer tick.
	/// </summary>
	public delegate void TimerTickHandler();

	/// <summary>
	/// Contract for threads that can be asked to stop and then checked for completion.
	/// </summary>
	public interface IWorkerThread
	{
		bool AutoDebug { get; set; }
		// returns whether the thread requested the ExitThread message successfully
		bool ExitThread();
		/// <summary>
		/// The timeout bounds the wait for the exit request, in milliseconds.
		/// </summary>
		bool ExitThread(int millisecondsTimeout);
		// Returns whether this thread has safely completed its execution
		bool IsTerminated();

		/// <summary>
		/// Logs a conditional debug message.
		/// </summary>
		/// <param name="message">A composite format string.</param>
		/// <param name="debugLevel">The debug level to assign to this message.</param>
		/// <param name="args">An array of objects to write using format.</param>
		void DebugLog(string message, DebugLevel debugLevel = DebugLevel.Info, params object[] args);
	}

	/// <summary>
	/// Exposes a thread queue and an untyped proxy. Callers must cast the proxy themselves.
	/// </summary>
	public interface ISupportsLocalThread
	{
		ThreadQueue GetThreadQueue();
		object GetThreadProxy();

	}
}
