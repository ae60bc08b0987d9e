namespace WELNETEC.Sql
{
	using WELNETEC.Threading;
    using System.Data.SqlClient;
    using System.Security;

    /// <summary>
    /// SqlExec will execute the specific command, it will implement OnInfoMessage
    /// to indicate any progress
    /// </summary>
	public class SqlExec : SqlThread
	{
		#region Member Variables

		/// <summary>
		/// Gets the command.
		/// </summary>
		/// <value>
		/// The command.
		/// </value>
		public string Command { get; private set; }

		#endregion

		#region Static Functions

		/// <summary>
		/// Executes the specified command.
		/// </summary>
		/// <param name="strConnection">The string connection.</param>
		/// <param name="strCommand">The string command.</param>
		/// <param name="pParent">The parent.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public static SqlExec Create(string strConnection, string strCommand, WorkerThread pParent = null, SqlCredential credential = null)
		{
			// Callers get the thread proxy that the worker infrastructure hands out, not the raw
			// instance. Progress and completion events pass that same proxy.
			return (SqlExec)new SqlExec(strConnection, strCommand, pParent, credential).GetThreadProxy();
		}

		#endregion

		#region Functions

		/// <summary>
		/// Initializes a new instance of the <see cref="SqlExec"/> class.
		/// </summary>
		/// <param name="strConnection">The string connection.</param>
		/// <param name="strCommand">The string command.</param>
		/// <param name="pParent">The parent.</param>
        /// <param name="credential">The credential.</param>
        protected SqlExec(string strConnection, string strCommand, WorkerThread pParent = null, SqlCredential credential = null) : base("Exec", strConnection, pParent, credential)
		{
			Command = strCommand;
		}

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns></returns>
        protected override string GetCommand()
		{
			// The command is sent as one batch, exactly as given.
			return Command;
		}
		
		#endregion
	}
}
