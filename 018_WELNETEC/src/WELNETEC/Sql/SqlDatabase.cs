/*
 * Runs SQL scripts, queries and scalar lookups over one SqlConnection, with an optional
 * transaction held between calls. Every execution path builds its command in NewCommand, which
 * opens the connection on demand, attaches the current transaction and binds positional @p0, @p1…
 * parameters. Because FireInfoMessageEventOnUserErrors is set, most server errors arrive through
 * the InfoMessage handler instead of as exceptions. The handler collects them in m_pErrors and
 * cancels m_pCommand, and the calling method then turns the list into an exception through
 * NewError. Exec, Select and FillDataTable share m_pErrors and m_pCommand, so overlapping calls on
 * one instance would mix their errors.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

namespace WELNETEC.Sql
{

  public class SqlDatabase : IDisposable
  {
    //--- Private ---

    private SqlConnection m_pConnection;
    private SqlCommand m_pCommand;
    private List<SqlError> m_pErrors;
    /// <summary>
    /// Exec ends a batch at a line whose trimmed text equals this exactly; the comparison is
    /// case-sensitive, so a line reading "go" stays in the batch.
    /// </summary>
    private string m_strSeparator = "GO";
    private string m_strDebugBegin = "--#debug_begin";
    private string m_strDebugEnd = "--#debug_end";
    private bool m_bIncludeDebug = false;
    private string m_strConnection;

    // Dead-lock retry settings
    private const int DEADLOCK_MIN_SLEEP = 300;
    /// <summary>
    /// FillDataTable sleeps a random 300 to 1999 ms between attempts (Random.Next excludes the
    /// upper bound) and gives up after 20 retries, that is, on the 21st deadlock.
    /// </summary>
    private const int DEADLOCK_MAX_SLEEP = 2000;
    private const int DEADLOCK_RETRIES = 20;

    //--- Public ---

    public string BatchSeparator { get { return m_strSeparator; } set { m_strSeparator = value.Trim(); } }
    public string DebugBeginToken { get { return m_strDebugBegin; } set { m_strDebugBegin = value.Trim(); } }
    public string DebugEndToken { get { return m_strDebugEnd; } set { m_strDebugEnd = value.Trim(); } }
    public bool IncludeDebug { get { return m_bIncludeDebug; } set { m_bIncludeDebug = value; } }
    public SqlConnection Connection { get { return m_pConnection; } }
    public string ConnectionString { get { return m_strConnection; } }
    public SqlCredential Credential { get; private set; }
    public event InfoMessageHandler OnInfoMessage;

    //--- Private ---

    private SqlTransaction _transaction;
    private const string TransactionState_New = "TransactionState_New";
    private const string TransactionState_Commit = "TransactionState_Commit";
    private const string TransactionState_Rollback = "TransactionState_Rollback";
    private const string TransactionState_Dispose = "TransactionState_Dispose";
    /// <summary>
    /// Holds one of the four constants above; it stays null until a transaction is begun or the
    /// instance is closed.
    /// </summary>
    public string TransactionState { get; private set; }
    /// <summary>
    /// NewCommand copies this to every command; the constructor sets 0, which SqlCommand treats as
    /// no time limit.
    /// </summary>
    public int CommandTimeout { get; set; }


    /// <summary>
    /// The connection string is normalised through the builder, and ApplicationName is filled from
    /// the thread name, or from the AppDomain name when the thread is unnamed. With
    /// FireInfoMessageEventOnUserErrors on, errors of severity 16 or below reach
    /// m_pConnection_InfoMessage instead of throwing.
    /// </summary>
    public SqlDatabase(string strConnectionString, SqlCredential credential = null)
    {
      // Default the application name to the thread or domain name
      SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(strConnectionString);
      if (String.IsNullOrEmpty(builder.ApplicationName))
      {
        builder.ApplicationName = System.Threading.Thread.CurrentThread.Name ?? AppDomain.CurrentDomain.FriendlyName;
      }

      m_strConnection = builder.ToString();
      this.Credential = credential;

      m_pConnection = new SqlConnection(m_strConnection, credential);
      m_pConnection.FireInfoMessageEventOnUserErrors = true;
      m_pConnection.InfoMessage += new SqlInfoMessageEventHandler(m_pConnection_InfoMessage);
      this.CommandTimeout = 0;
    }

    public void BeginTransaction(string name = "")
    {
      BeginTransaction(IsolationLevel.ReadCommitted, name);
    }

    /// <summary>
    /// The connection is opened first because SqlConnection.BeginTransaction requires an open
    /// connection; NewCommand then enlists every later command in _transaction until a commit or
    /// rollback clears it.
    /// </summary>
    public void BeginTransaction(IsolationLevel isolationLevel, string name = "")
    {
      if (m_pConnection.State != ConnectionState.Open)
      {
        m_pConnection.Open();
      }
      _transaction = m_pConnection.BeginTransaction(isolationLevel, name);

      TransactionState = TransactionState_New;
    }

    public void CommitTransaction()
    {
      if (_transaction != null)
      {
        _transaction.Commit();
        TransactionState = TransactionState_Commit;
      }
      // This is cleared even when no transaction existed. If Commit throws, this line is not
      // reached, and _transaction and TransactionState keep their old values.
      _transaction = null;
    }

    public void RollbackTransaction()
    {
      if (_transaction != null)
      {
        _transaction.Rollback();
        TransactionState = TransactionState_Rollback;
      }
      _transaction = null;
    }

    public string GetSQLDebugText(string strSQL, params object[] SqlParams)
    {
      StringBuilder builder = new StringBuilder();
      // The command is built exactly as for execution, so a null or DBNull argument appears as
      // literal NULL in the text and is still listed as a parameter.
      using (SqlCommand command = NewCommand(strSQL, SqlParams))
      {
        builder.AppendLine(command.CommandText);
        foreach (SqlParameter pParam in command.Parameters)
        {
          builder.AppendLine(string.Format("{0} = {1}", pParam.ParameterName, pParam.Value));
        }
      }

      return builder.ToString();
    }

    /// <summary>
    /// Runs a script batch by batch with the same parameters and returns the sum of ExecuteNonQuery
    /// counts. Example: "A\nGO\n  GO  \nB" splits into batches "A" and "B", because an empty buffer
    /// between separators adds no batch.
    /// </summary>
    public int Exec(string strSQL, params object[] SqlParams)
    {
      // Strip debug
      if (!m_bIncludeDebug)
      {
        strSQL = strSQL.Replace(m_strDebugBegin, "/*");
        strSQL = strSQL.Replace(m_strDebugEnd, "*/");
      }

      // Split SQL by batch separator
      List<string> batches = new List<string>();
      StringBuilder pBuffer = new StringBuilder();
      string[] arLines = strSQL.Split(new string[] { Environment.NewLine, "\r", "\n" }, StringSplitOptions.None);
      foreach (string strLine in arLines)
      {
        if (strLine.Trim() == m_strSeparator)
        {
          if (pBuffer.Length > 0)
          {
            batches.Add(pBuffer.ToString());
          }
          pBuffer.Clear();
        }
        else
        {
          pBuffer.AppendLine(strLine);
        }
      }
      if (pBuffer.Length > 0)
      {
        batches.Add(pBuffer.ToString());
      }

      try
      {

        int count = 0;

        foreach (string batch in batches)
        {
          try
          {
            m_pErrors = null;
            m_pCommand = NewCommand(batch, SqlParams);
            count = count + m_pCommand.ExecuteNonQuery();
          }
          catch
          {
            if (m_pErrors == null)
            {
              throw;
            }
          }
          finally
          {
            m_pCommand = null;
          }

          // Errors can be collected without any exception, so the check follows each batch; the
          // first failing batch stops the remaining ones.
          if (m_pErrors != null)
          {
            throw NewError(batch);
          }
        }

        return count;
      }

      finally
      {
        m_pCommand = null;
        m_pErrors = null;
      }
    }

    /// <summary>
    /// The caller owns the returned reader and must dispose it. When errors were collected, the
    /// reader is closed before the exception is thrown.
    /// </summary>
    public SqlDataReader Select(string strSql, params object[] SqlParams)
    {
      SqlDataReader pReader = null;

      try
      {
        m_pErrors = null;
        m_pCommand = NewCommand(strSql, SqlParams);
        pReader = m_pCommand.ExecuteReader();
      }
      catch
      {
        if (m_pErrors == null)
        {
          throw;
        }
      }
      finally
      {
        m_pCommand = null;
      }

      if (m_pErrors != null)
      {
        if (pReader != null)
        {
          pReader.Close();
        }
        throw NewError(strSql);
      }

      return pReader;
    }

    /// <summary>
    /// Parameters follow the optional strColumn, so a caller passing parameters must supply
    /// strColumn positionally, for example null to read the first column. Each row value goes
    /// through Convert.ChangeType.
    /// </summary>
    public List<T> SelectList<T>(string strSql, string strColumn = null, params object[] arParams)
    {
      List<T> results = new List<T>();

      using (SqlDataReader pReader = Select(strSql, arParams))
      {
        int iColumn = 0;

        if (strColumn != null)
        {
          iColumn = pReader.GetOrdinal(strColumn);
        }

        while (pReader.Read())
        {
          T pValue = (T)Convert.ChangeType(pReader[iColumn], typeof(T));
          results.Add(pValue);
        }
      }

      return results;
    }

    /// <summary>
    /// Runs an unparameterised query into a fresh DataTable on each attempt, so rows from a failed
    /// attempt are discarded. A deadlock is retried whether it arrives as a DeadlockException from
    /// NewError or as a SqlException numbered 1205.
    /// </summary>
    public DataTable FillDataTable(string strSQL)
    {
      int retry = 0;

      while (true)
      {
        try
        {
          DataTable pTable = new DataTable();

          try
          {
            m_pErrors = null;
            m_pCommand = NewCommand(strSQL);
            SqlDataAdapter pAdapter = new SqlDataAdapter(m_pCommand);
            pAdapter.Fill(pTable);
          }
          catch
          {
            if (m_pErrors == null)
            {
              throw;
            }
          }
          finally
          {
            m_pCommand = null;
          }

          if (m_pErrors != null)
          {
            throw NewError(strSQL);
          }

          return pTable;
        }
        catch (DeadlockException)
        {
          // retry counts failures: after the 20th retry, the next deadlock is rethrown.
          if (++retry > DEADLOCK_RETRIES)
          {
            throw;
          }
          System.Threading.Thread.Sleep(new Random().Next(DEADLOCK_MIN_SLEEP, DEADLOCK_MAX_SLEEP));
          continue;
        }
        catch (SqlException pEx)
        {
          if (pEx.Number == 1205)
          {
            string strDomain = AppDomain.CurrentDomain.FriendlyName;
            if (++retry > DEADLOCK_RETRIES)
            {
              throw;
            }
            System.Threading.Thread.Sleep(new Random().Next(DEADLOCK_MIN_SLEEP, DEADLOCK_MAX_SLEEP));
            continue;
          }
          else
          {
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Returns the first non-null value of the chosen column, converted to T, and DefaultValue when
    /// there are no rows or all of them are null. Example: rows NULL and 5 with T = int give 5.
    /// </summary>
    public T SelectScalar<T>(string strSQL, T DefaultValue = default, string strColumn = null, params object[] arParams)
    {
      using (SqlDataReader pReader = Select(strSQL, arParams))
      {
        while (pReader.Read())
        {
          object pValue = strColumn != null ? pReader[strColumn] : pReader[0];
          if (pValue != null && !Convert.IsDBNull(pValue))
          {
            return (T)Convert.ChangeType(pValue, typeof(T));
          }
        }
      }

      return DefaultValue;
    }

    public void Dispose()
    {
      Close();
    }

    /// <summary>
    /// The null check makes a second Close or Dispose do nothing. Rollback errors are swallowed so
    /// that the connection is still closed.
    /// </summary>
    public void Close()
    {
      if (m_pConnection == null)
        return;

      if (_transaction != null)
      {
        try
        {
          _transaction.Rollback();
          TransactionState = TransactionState_Rollback;
        }
        catch
        {
        }
        _transaction = null;
      }

      // The pool is cleared before and after Close so that the physical connection behind this
      // connection string is not handed out again.
      SqlConnection.ClearPool(m_pConnection);
      m_pConnection.Close();
      SqlConnection.ClearPool(m_pConnection);
      m_pConnection.Dispose();
      m_pConnection = null;
      TransactionState = TransactionState_Dispose;
    }

    /// <summary>
    /// Error number 266 is ignored. Class above 10 counts as an error: it is recorded, and the
    /// running command is cancelled so that its Execute call returns early. Lower classes go to
    /// OnInfoMessage, and exceptions thrown by subscribers are swallowed.
    /// </summary>
    private void m_pConnection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
    {
      foreach (SqlError pError in e.Errors)
      {
        if (pError.Number != 266)
        {
          if (pError.Class > 10)
          {
            if (m_pErrors == null)
            {
              m_pErrors = new List<SqlError>();
            }
            m_pErrors.Add(pError);
            if (m_pCommand != null)
            {
              m_pCommand.Cancel();
            }
          }
          else
          {
            try
            {
              if (OnInfoMessage != null)
              {
                OnInfoMessage(pError.Class, pError.Message);
              }
            }
            catch
            {
            }
          }
        }
      }
    }

    private SqlCommand NewCommand(string strSQL, params object[] SqlParams)
    {
      if (m_pConnection.State != ConnectionState.Open)
      {
        m_pConnection.Open();
      }

      SqlCommand command = new SqlCommand(strSQL, m_pConnection);
      command.CommandTimeout = CommandTimeout;
      if (_transaction != null)
      {
        command.Transaction = _transaction;
      }

      if (SqlParams != null)
      {
        for (int i = 0; i < SqlParams.Length; i++)
        {
          // The lookahead keeps @p1 from matching inside @p10. A value is bound only if its
          // placeholder appears in the text.
          if (Regex.IsMatch(strSQL, string.Format(@"@p{0}(?!\d)", i)))
          {
            SqlParameter pParam = new SqlParameter("@p" + i.ToString(), SqlParams[i]);
            if (SqlParams[i] == DBNull.Value || SqlParams[i] == null)
            {
              // Example: arguments {5, null} with "a=@p0 AND b=@p1" give "a=@p0 AND b=NULL". @p1
              // is still added as a parameter.
              strSQL = Regex.Replace(strSQL, string.Format(@"@p{0}(?!\d)", i), "NULL");
              command.CommandText = strSQL;
            }
            command.Parameters.Add(pParam);
          }
        }
      }

      return command;
    }

    private Exception NewError(string strSQL)
    {
      // trim left the ugly spaces
      string strTrimmed = null;
      StringReader sr = new StringReader(strSQL);
      // Takes the first non-blank line that does not start with "--" as the heading of the error
      // text.
      while (string.IsNullOrEmpty(strTrimmed))
      {
        strTrimmed = sr.ReadLine().Trim();
        if (strTrimmed.StartsWith(@"--"))
        {
          strTrimmed = null;
        }
      }

      // build error text
      StringBuilder pText = new StringBuilder();
      pText.AppendLine(string.Format("SQL: {0}", strTrimmed));
      pText.AppendLine();

      StringBuilder pMessage = new StringBuilder();
      string strDeadlock = null;
      foreach (SqlError pError in m_pErrors)
      {
        sr = new StringReader(strSQL);
        string strLine = null;
        // LineNumber is 1-based, so reading that many lines leaves strLine on the failing line;
        // lines past the end become empty.
        for (int i = 0; i < pError.LineNumber; i++)
        {
          strLine = sr.ReadLine();
          if (strLine == null)
            strLine = string.Empty;
          else
            strLine = strLine.Trim();
        }

        pText.AppendLine(string.Format("Line {0}: {1}", pError.LineNumber, strLine));
        pText.AppendLine(string.Format("Error #{0} ({1})", pError.Number, pError.Message));
        pText.AppendLine();

        pMessage.AppendLine(pError.Message);
        // A class 13 error marks a deadlock, and then a DeadlockException is returned, which
        // FillDataTable catches to retry. The full per-line detail goes into the inner exception
        // in both cases.
        if (pError.Class == 13)
        {
          strDeadlock = strLine;
        }
      }

      // Deadlock returns code error 1205
      if (strDeadlock != null)
      {
        return new DeadlockException(string.Format("Deadlock on {0}", strDeadlock), new Exception(pText.ToString()));
      }

      return new Exception(pMessage.ToString(), new Exception(pText.ToString()));
    }
  }

  public class DeadlockException : Exception
  {
    public DeadlockException(string strMessage, Exception innerException = null) : base(strMessage, innerException)
    {
      // Empty
    }
  }
}
