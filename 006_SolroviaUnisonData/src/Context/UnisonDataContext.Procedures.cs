/*
 * Implements the IUnisonDataContext members that run raw SQL, server queries and stored procedures
 * on the main database. Each procedure call writes its command text with @ names, builds a
 * matching SqlParameter through Param for each name, and goes through ExecuteSqlCommand or
 * ExecuteSqlQuery. Procedure results are read into private row classes by column name and copied
 * into tuples or interface types. Alarm procedures share ExecuteAlarmProcedure, which reads the
 * return code through an output parameter. BeginTransaction hands out TransactionContext objects
 * on the same Database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SqlClient;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Data.Context
{
	/// <summary>
	/// The IUnisonDataContext members that run plain SQL or the database's stored procedures.
	/// Procedure arguments are passed positionally in the command text, each as a SqlParameter.
	/// </summary>
	internal partial class UnisonDataContext
	{
		/// <summary>
		/// Entity set of each entity type (and proxy type) met by GetTableName.
		/// </summary>
		private readonly Dictionary<Type, EntitySetBase> _entityMappingCache = new Dictionary<Type, EntitySetBase>();

		/// <summary>
		/// The main database belongs to the platform's server: the contexts never create, migrate
		/// or check it.
		/// </summary>
		static UnisonDataContext()
		{
			// Initializers are registered per context type, so each context type used on this
			// database gets its own null entry.
			System.Data.Entity.Database.SetInitializer<UnisonDataContext>(null);
			System.Data.Entity.Database.SetInitializer<SequencedUnisonDataContext>(null);
		}

		/// <summary>
		/// A null value becomes DBNull.Value, so nullable arguments such as modePriority or version
		/// reach the procedure as SQL NULL. SqlClient would otherwise leave a null-valued parameter
		/// out of the call.
		/// </summary>
		private static SqlParameter Param(string name, SqlDbType type, object value)
		{
			return new SqlParameter { ParameterName = name, SqlDbType = type, Value = value ?? DBNull.Value };
		}

		/// <summary>
		/// Returns the affected row count reported by SQL Server. The parameters are bound to the @
		/// names in the text.
		/// </summary>
		public int ExecuteSqlCommand(string sql, params object[] parameters)
		{
			return Database.ExecuteSqlCommand(sql, parameters);
		}

		/// <summary>
		/// The query runs only when the result is enumerated. The methods below call ToList so it
		/// runs before they return.
		/// </summary>
		public IEnumerable<T> ExecuteSqlQuery<T>(string sql, params object[] parameters)
		{
			return Database.SqlQuery<T>(sql, parameters);
		}

		public string GetDatabaseMachineName()
		{
			// FirstOrDefault gives null if no row comes back.
			return Database.SqlQuery<string>("SELECT CAST(SERVERPROPERTY('MachineName') AS nvarchar(128))").FirstOrDefault();
		}

		public bool TryTestConnection()
		{
			try
			{
				// Any exception, a timeout or login failure included, is turned into false instead
				// of being thrown.
				return Database.SqlQuery<int>("SELECT 1").FirstOrDefault() == 1;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// True only when the procedure reports exactly one affected row.
		/// </summary>
		public bool SetSubscriberLock(int subscriberPk, long version)
		{
			// The procedure must report a row count of exactly 1. A count of 0, or -1 when no
			// count is reported, returns false.
			return ExecuteSqlCommand("spSetSubscriberLock @iSubscriberPK, @iLastVersion",
				Param("iSubscriberPK", SqlDbType.Int, subscriberPk),
				Param("iLastVersion", SqlDbType.BigInt, version)) == 1;
		}

		public void RespondToMethodCall(int methodKey, int status, string message)
		{
			// Node and queue are always sent as NULL and the priority flag as false.
			ExecuteSqlCommand("spRespondMethodCall @iMethodCallPK, @iResponseStatus, @strResponseData, @iNodePK, @iQueueID, @bPriority",
				Param("iMethodCallPK", SqlDbType.Int, methodKey),
				Param("iResponseStatus", SqlDbType.Int, status),
				Param("strResponseData", SqlDbType.NVarChar, message),
				Param("iNodePK", SqlDbType.Int, null),
				Param("iQueueID", SqlDbType.Int, null),
				Param("bPriority", SqlDbType.Bit, false));
		}

		public void LogMethodCall(int methodKey, int status, string message, int methodDefKey, string methodDefName, int nodeKey, string nodeName,
			string sourceIp, DateTime activationTime, int alarmKey, int alarmTypeKey, string alarmTypeName, int operatorKey, string operatorName,
			int causeKey, string causeName, string causeText, string nodeLabel = "", int? logType = 0, string logName = "")
		{
			// The @ names in the text are bound to the parameters by name, and the procedure gets
			// them in the order written. A new argument must be placed in the text as well as
			// added below. Blank or whitespace-only alarm type, cause name and cause text are sent
			// as NULL instead of empty strings.
			ExecuteSqlCommand("spLogMethodCall @iMethodCallPK, @iResponseStatus, @strResponseData, @iMethodPK, @strMethodName, @iNodePK, @strNodeName, @strNodeLabel, @strSourceIP, @dtActivationDate, @iAlarmPK, @iAlarmTypePK, @strAlarmTypeName, @iOperatorPK, @strOperatorName, @iCausePK, @strCauseName, @strCauseText, @logType, @logName",
				Param("iMethodCallPK", SqlDbType.Int, methodKey),
				Param("iResponseStatus", SqlDbType.Int, status),
				Param("strResponseData", SqlDbType.NVarChar, message),
				Param("iMethodPK", SqlDbType.Int, methodDefKey),
				Param("strMethodName", SqlDbType.NVarChar, methodDefName),
				Param("iNodePK", SqlDbType.Int, nodeKey),
				Param("strNodeName", SqlDbType.NVarChar, nodeName),
				Param("strNodeLabel", SqlDbType.NVarChar, nodeLabel),
				Param("strSourceIP", SqlDbType.VarChar, sourceIp),
				Param("dtActivationDate", SqlDbType.DateTime, activationTime),
				Param("iAlarmPK", SqlDbType.Int, alarmKey),
				Param("iAlarmTypePK", SqlDbType.Int, alarmTypeKey),
				Param("strAlarmTypeName", SqlDbType.NVarChar, string.IsNullOrWhiteSpace(alarmTypeName) ? null : alarmTypeName),
				Param("iOperatorPK", SqlDbType.Int, operatorKey),
				Param("strOperatorName", SqlDbType.NVarChar, operatorName),
				Param("iCausePK", SqlDbType.Int, causeKey),
				Param("strCauseName", SqlDbType.NVarChar, string.IsNullOrWhiteSpace(causeName) ? null : causeName),
				Param("strCauseText", SqlDbType.NVarChar, string.IsNullOrWhiteSpace(causeText) ? null : causeText),
				Param("logType", SqlDbType.Int, logType),
				Param("logName", SqlDbType.NVarChar, logName));
		}

		public void LogAccess(int nodePk, string nodeName, int cardPk, string cardName, int userPk, string userName, int eventPk, string eventName,
			string message, DateTime accessDateTime, string nodeLabel = "")
		{
			ExecuteSqlCommand("spLogAccess @iNodePK,@strNodeName,@strNodeLabel,@iCardPK,@strCardName,@iUserPK,@strUserName,@iEventPK,@strEventName,@strMessage,@dtAccessDate",
				Param("iNodePK", SqlDbType.Int, nodePk),
				Param("strNodeName", SqlDbType.NVarChar, nodeName),
				Param("strNodeLabel", SqlDbType.NVarChar, nodeLabel),
				Param("iCardPK", SqlDbType.Int, cardPk),
				Param("strCardName", SqlDbType.NVarChar, cardName),
				Param("iUserPK", SqlDbType.Int, userPk),
				Param("strUserName", SqlDbType.NVarChar, userName),
				Param("iEventPK", SqlDbType.Int, eventPk),
				Param("strEventName", SqlDbType.NVarChar, eventName),
				Param("strMessage", SqlDbType.NVarChar, message),
				Param("dtAccessDate", SqlDbType.DateTime, accessDateTime));
		}

		public void LogCommunication(int nodePk, string nodeName, CommunicationMsgDirectionEnum direction, CommunicationMsgTypeEnum msgType, string msg,
			DateTime communicationDateTime)
		{
			// The direction and message type enums are sent as their member names, not their
			// numbers.
			ExecuteSqlCommand("spLogCommunication @iNodePK,@strNodeName,@strDirection,@strMsgType,@StrMsg,@dtCommunicationDate",
				Param("iNodePK", SqlDbType.Int, nodePk),
				Param("strNodeName", SqlDbType.NVarChar, nodeName),
				Param("strDirection", SqlDbType.NVarChar, direction.ToString()),
				Param("strMsgType", SqlDbType.NVarChar, msgType.ToString()),
				Param("StrMsg", SqlDbType.NVarChar, msg),
				Param("dtCommunicationDate", SqlDbType.DateTime, communicationDateTime));
		}

		/// <summary>
		/// Writes a status value through spSetNodeEventValue; masked values are stored as blocked.
		/// The status event's default value is read first, as the procedure needs it.
		/// </summary>
		public void SetNodeStatusValue(int nodePk, int statusPk, int statusValue, string message, string cookie, DateTime eventTime, int? modePriority, bool masked)
		{
			// Reads the event's default value from the Events set. If no event has that key,
			// FirstOrDefault yields the default of DefaultValue's type.
			var defaultValue = Events.Where(e => e.Pk == statusPk).Select(e => e.DefaultValue).FirstOrDefault();
			// A null message or cookie is sent as an empty string, not NULL, and test mode is
			// always false.
			ExecuteSqlCommand("spSetNodeEventValue @iNodePK, @iEventPK, @iValue, @strText, @dtSourceDate, @bBlocked, @bTestMode, @iModePriority, @iDefaultValue, @strCookie",
				Param("iNodePK", SqlDbType.Int, nodePk),
				Param("iEventPK", SqlDbType.Int, statusPk),
				Param("iValue", SqlDbType.Int, statusValue),
				Param("strText", SqlDbType.NVarChar, message ?? string.Empty),
				Param("dtSourceDate", SqlDbType.DateTime, eventTime),
				Param("bBlocked", SqlDbType.Bit, masked),
				Param("bTestMode", SqlDbType.Bit, false),
				Param("iModePriority", SqlDbType.Int, modePriority),
				Param("iDefaultValue", SqlDbType.Int, defaultValue),
				Param("strCookie", SqlDbType.VarChar, cookie ?? string.Empty));
		}

		public void UndefineNodes(string nodePath, int undefineStatusPk, int modePriority)
		{
			ExecuteSqlCommand("spUndefineNodes @strNodePath, @iUndefEventPK, @iModePrio",
				Param("strNodePath", SqlDbType.VarChar, nodePath),
				Param("iUndefEventPK", SqlDbType.Int, undefineStatusPk),
				Param("iModePrio", SqlDbType.Int, modePriority));
		}

		public void DefineNodes(string nodePath, int undefineStatusPk, bool recursive, bool setDefault)
		{
			ExecuteSqlCommand("spDefineNodes @strNodePath, @iUndefEventPK, @bRecursive, @bSetDefault",
				Param("strNodePath", SqlDbType.VarChar, nodePath),
				Param("iUndefEventPK", SqlDbType.Int, undefineStatusPk),
				Param("bRecursive", SqlDbType.Bit, recursive),
				Param("bSetDefault", SqlDbType.Bit, setDefault));
		}

		public void InitNodes(string nodePath, bool recursive)
		{
			ExecuteSqlCommand("spInitNodes @strNodePath, @bRecursive",
				Param("strNodePath", SqlDbType.VarChar, nodePath),
				Param("bRecursive", SqlDbType.Bit, recursive));
		}

		public void UnmaskNodes(string nodePath, bool recursive)
		{
			ExecuteSqlCommand("spUnmaskNodes @strNodePath, @bRecursive",
				Param("strNodePath", SqlDbType.VarChar, nodePath),
				Param("bRecursive", SqlDbType.Bit, recursive));
		}

		/// <summary>
		/// Hides the state (event) on the node; spHideNodeEvent resets it to the event's default value.
		/// </summary>
		public void MaskNodeState(int nodePk, int statePk)
		{
			// Same default-value lookup as SetNodeStatusValue; a missing event gives the type's
			// default.
			var defaultValue = Events.Where(e => e.Pk == statePk).Select(e => e.DefaultValue).FirstOrDefault();
			ExecuteSqlCommand("spHideNodeEvent @iNodePK, @iEventPK, @iDefaultValue",
				Param("iNodePK", SqlDbType.Int, nodePk),
				Param("iEventPK", SqlDbType.Int, statePk),
				Param("iDefaultValue", SqlDbType.Int, defaultValue));
		}

		public void ClearLegacyRelations(int deviceTypePk)
		{
			ExecuteSqlCommand("spClearLegacyRelations @iDeviceTypePK", Param("iDeviceTypePK", SqlDbType.Int, deviceTypePk));
		}

		/// <summary>
		/// (device type pk, device pk, root node pk) of each device the server runs.
		/// </summary>
		public IList<Tuple<int, int, int>> GetActiveDevices(int serverPk, int deviceTypePk)
		{
			// Rows are matched to ActiveDeviceRow by column name. Each NULL column becomes 0 in
			// the tuple, which is ordered device type, device, root node.
			return ExecuteSqlQuery<ActiveDeviceRow>("spGetActiveDevices @iServerPK, @iDeviceTypePK",
					Param("iServerPK", SqlDbType.Int, serverPk),
					Param("iDeviceTypePK", SqlDbType.Int, deviceTypePk))
				.Select(r => Tuple.Create(r.DeviceTypePK ?? 0, r.DevicePK ?? 0, r.RootNodePK ?? 0))
				.ToList();
		}

		/// <summary>
		/// Touches the node row without changing a value, so its row version moves and change
		/// tracking reports the node.
		/// </summary>
		public void MarkAsDirty(int nodePk)
		{
			ExecuteSqlCommand("UPDATE Node SET NodeFlags = NodeFlags WHERE pk = @iNodePK", Param("iNodePK", SqlDbType.Int, nodePk));
		}

		public void PingDriver(int serverPk, int driverPk)
		{
			// The device is always reported as active.
			ExecuteSqlCommand("spPingDevice @iServerPK, @iDevicePK, @bIsActive",
				Param("iServerPK", SqlDbType.Int, serverPk),
				Param("iDevicePK", SqlDbType.Int, driverPk),
				Param("bIsActive", SqlDbType.Bit, true));
		}

		public bool AcknowledgeAlarm(Alarm alarm, Operator userOperator, bool autoReset, bool autoClose, bool overrideAlarmActions)
		{
			// Passes both the auto-reset and auto-close flags, matching the two extra @ names in
			// the text.
			return ExecuteAlarmProcedure("spAckAlarm @iAlarmPK, @iAlarmTypePK, @iTermPK, @iNodePK, @bAutoReset, @bAutoClose, @iOperatorPK, @strOperatorName, @strSourceIP, @SequenceID, @overrideAlarmActions, @overrideShadowFlags",
				alarm, userOperator, overrideAlarmActions, Param("bAutoReset", SqlDbType.Bit, autoReset), Param("bAutoClose", SqlDbType.Bit, autoClose));
		}

		public bool RestoreAlarm(Alarm alarm, Operator userOperator, bool autoClose, bool overrideAlarmActions)
		{
			// Passes only the auto-close flag.
			return ExecuteAlarmProcedure("spResetAlarm @iAlarmPK, @iAlarmTypePK, @iTermPK, @iNodePK, @bAutoClose, @iOperatorPK, @strOperatorName, @strSourceIP, @SequenceID, @overrideAlarmActions, @overrideShadowFlags",
				alarm, userOperator, overrideAlarmActions, Param("bAutoClose", SqlDbType.Bit, autoClose));
		}

		public bool CloseAlarm(Alarm alarm, Operator userOperator)
		{
			// Passes no extra flags and never overrides alarm actions, so here the shadow flags
			// are overridden only for super users.
			return ExecuteAlarmProcedure("spCloseAlarm @iAlarmPK, @iAlarmTypePK, @iTermPK, @iNodePK, @iOperatorPK, @strOperatorName, @strSourceIP, @SequenceID, @overrideAlarmActions, @overrideShadowFlags",
				alarm, userOperator, false);
		}

		/// <summary>
		/// Runs one of the alarm procedures for the alarm's type, term and node, as the operator from
		/// this host, under a new sequence id; super users also override the shadow flags. True when
		/// the procedure returns 0.
		/// </summary>
		private bool ExecuteAlarmProcedure(string sql, Alarm alarm, Operator userOperator, bool overrideAlarmActions, params SqlParameter[] flags)
		{
			// The node comes from the alarm's term. If no term matches, FirstOrDefault yields the
			// default of NodeFk's type.
			var nodePk = Terms.Where(t => t.Pk == alarm.TermFk).Select(t => t.NodeFk).FirstOrDefault();
			// "EXEC @iResult = " writes the procedure's return value into this output parameter.
			var result = new SqlParameter { ParameterName = "iResult", SqlDbType = SqlDbType.Int, Direction = ParameterDirection.Output };
			var parameters = new List<SqlParameter>
			{
				result,
				Param("iAlarmPK", SqlDbType.Int, alarm.Pk),
				Param("iAlarmTypePK", SqlDbType.Int, alarm.AlarmTypeFk),
				Param("iTermPK", SqlDbType.Int, alarm.TermFk),
				Param("iNodePK", SqlDbType.Int, nodePk),
				Param("iOperatorPK", SqlDbType.Int, userOperator.Pk),
				Param("strOperatorName", SqlDbType.NVarChar, userOperator.Name),
				Param("strSourceIP", SqlDbType.VarChar, System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().HostName),
				Param("SequenceID", SqlDbType.UniqueIdentifier, Guid.NewGuid()),
				Param("overrideAlarmActions", SqlDbType.Bit, overrideAlarmActions),
				Param("overrideShadowFlags", SqlDbType.Bit, overrideAlarmActions || userOperator.OperatorType == (int)OperatorType.SuperUser)
			};
			// Flags are appended last. Binding is by name, so their place in the list does not
			// matter.
			parameters.AddRange(flags);
			ExecuteSqlCommand("EXEC @iResult = " + sql, parameters.ToArray());
			// A return value of 0 gives true. DBNull or any other value gives false.
			return result.Value is int code && code == 0;
		}

		public long GetMinActiveRowVersion()
		{
			// MIN_ACTIVE_ROWVERSION is the lowest rowversion not yet committed. Subtracting one
			// gives the highest version at or below which all rows are committed. For example,
			// 1001 gives 1000, a safe upper bound for ChangesSince(from, to).
			return Database.SqlQuery<long>("SELECT CAST(MIN_ACTIVE_ROWVERSION() AS BIGINT) - CAST(1 AS BIGINT)").First();
		}

		public IEnumerable<TableVersionInfo> SpGetTableVersions(long fromVersion)
		{
			// A NULL table version becomes 0, and ToList runs the query at once.
			return ExecuteSqlQuery<TableVersionRow>("spGetTableVersions @fromVersion", Param("fromVersion", SqlDbType.BigInt, fromVersion))
				.Select(r => new TableVersionInfo(r.TableName, r.TableVersion ?? 0))
				.ToList();
		}

		public void SetDeviceTypeResource(int deviceTypePk, string strResourceName, byte[] arFileData, string strChecksum, long? version)
		{
			ExecuteSqlCommand("spSetDeviceTypeResource @iDeviceTypePK, @strName, @arFileData, @strChecksum, @iVersion",
				Param("iDeviceTypePK", SqlDbType.Int, deviceTypePk),
				Param("strName", SqlDbType.VarChar, strResourceName),
				Param("arFileData", SqlDbType.VarBinary, arFileData),
				Param("strChecksum", SqlDbType.VarChar, strChecksum),
				Param("iVersion", SqlDbType.BigInt, version));
		}

		public DateTime FnGetUtcNow()
		{
			// First throws if the function returns no row.
			return Database.SqlQuery<DateTime>("SELECT dbo.FnGetUtcNow()").First();
		}

		public IList<IResultFailoverPings> GetFailoverPings(int deivcePk)
		{
			// Each row is copied into the private FailoverPing, so callers only see
			// IResultFailoverPings.
			return ExecuteSqlQuery<FailoverPingRow>("spGetFailoverPings @iDevicePK", Param("iDevicePK", SqlDbType.Int, deivcePk))
				.Select(r => (IResultFailoverPings)new FailoverPing
				{
					ServerNodePk = r.ServerNodePK,
					ServerNodeName = r.ServerNodeName,
					DevicePk = r.DevicePK,
					DeviceName = r.DeviceName,
					LastPing = r.LastPing,
					PingSeconds = r.PingSeconds
				})
				.ToList();
		}

		public ITransactionContext BeginTransaction()
		{
			// The returned context sets the thread's UsingTransaction flag. It must be disposed to
			// roll back what was not committed and to restore the flag.
			return new TransactionContext(Database, null);
		}

		public ITransactionContext BeginTransaction(IsolationLevel isolationLevel)
		{
			return new TransactionContext(Database, isolationLevel);
		}

		#region Procedure result rows (property names are the result columns)

		/// <summary>
		/// Properties are nullable so that NULL columns can be materialized; the methods above turn
		/// them into 0 where needed.
		/// </summary>
		private class ActiveDeviceRow
		{
			public int? DevicePK { get; set; }
			public int? DeviceTypePK { get; set; }
			public int? RootNodePK { get; set; }
		}

		private class TableVersionRow
		{
			public string TableName { get; set; }
			public long? TableVersion { get; set; }
		}

		private class FailoverPingRow
		{
			public string DeviceName { get; set; }
			public int? DevicePK { get; set; }
			public DateTime? LastPing { get; set; }
			public int? PingSeconds { get; set; }
			public string ServerNodeName { get; set; }
			public int? ServerNodePK { get; set; }
		}

		/// <summary>
		/// Private implementation of the ping result.
		/// </summary>
		private class FailoverPing : IResultFailoverPings
		{
			public int? ServerNodePk { get; set; }
			public string ServerNodeName { get; set; }
			public int? DevicePk { get; set; }
			public string DeviceName { get; set; }
			public DateTime? LastPing { get; set; }
			public int? PingSeconds { get; set; }
		}

		#endregion
	}
}
