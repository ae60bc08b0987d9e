/*
 * Holds one alarm journal entry: which alarm and action it concerns, when it happened, its type
 * and flags, the state before and after, and the operator and source address. All links to other
 * records are kept as plain numbers and names, with no key/reference pairs or navigation
 * properties. Refresh merges a freshly loaded copy field by field, and in auto-sync mode only Pk
 * and Version.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Журнал событий тревоги
	/// </summary>
	[DataContract]
	public class AlarmDetailLog : WelnetecEntity, IAlarmDetailLog
	{
		private string _actionName = string.Empty;
		/// <summary>
		/// AlarmActionPK and OperatorPK are nullable, so an entry can have no action or no
		/// operator, while AlarmPK is a plain int that always has a value, 0 by default.
		/// </summary>
		private int? _alarmActionPK;
		private int _alarmPK;
		private DateTime _logDate;
		private AlarmDetailLogFlags _logFlags;
		private AlarmDetailLogType _logType;
		private string _newState = string.Empty;
		/// <summary>
		/// Unlike the other strings, _operatorName has no initializer, so OperatorName returns null
		/// until it is set or loaded.
		/// </summary>
		private string _operatorName;
		private int? _operatorPK;
		private int _pk;
		private string _prevState = string.Empty;
		private string _sourceIP = string.Empty;
		private long _version;

		protected override int EntityId { get => _pk; set => Pk = value; }

		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			AlarmDetailLog original = (AlarmDetailLog)originalEntity;
			AlarmDetailLog fresh = (AlarmDetailLog)freshEntity;

			// When bAutoSyncOnly is true, every field except Pk and Version is skipped; otherwise
			// each field is taken from fresh where NeoCompare.Compare of the current and original
			// value returns true.
			if (!bAutoSyncOnly && NeoCompare.Compare(ActionName, original.ActionName))
				ActionName = fresh.ActionName;
			if (!bAutoSyncOnly && NeoCompare.Compare(AlarmActionPK, original.AlarmActionPK))
				AlarmActionPK = fresh.AlarmActionPK;
			if (!bAutoSyncOnly && NeoCompare.Compare(AlarmPK, original.AlarmPK))
				AlarmPK = fresh.AlarmPK;
			if (!bAutoSyncOnly && NeoCompare.Compare(LogDate, original.LogDate))
				LogDate = fresh.LogDate;
			if (!bAutoSyncOnly && NeoCompare.Compare(LogFlags, original.LogFlags))
				LogFlags = fresh.LogFlags;
			if (!bAutoSyncOnly && NeoCompare.Compare(LogType, original.LogType))
				LogType = fresh.LogType;
			if (!bAutoSyncOnly && NeoCompare.Compare(NewState, original.NewState))
				NewState = fresh.NewState;
			if (!bAutoSyncOnly && NeoCompare.Compare(OperatorName, original.OperatorName))
				OperatorName = fresh.OperatorName;
			if (!bAutoSyncOnly && NeoCompare.Compare(OperatorPK, original.OperatorPK))
				OperatorPK = fresh.OperatorPK;
			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare(PrevState, original.PrevState))
				PrevState = fresh.PrevState;
			if (!bAutoSyncOnly && NeoCompare.Compare(SourceIP, original.SourceIP))
				SourceIP = fresh.SourceIP;
			if (NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		/// <summary>
		/// Имя действия
		/// </summary>
		[DataMember]
		public string ActionName
		{
			get => _actionName;
			set => SetProperty(ref _actionName, value);
		}

		/// <summary>
		/// Идентификатор действия
		/// </summary>
		[DataMember]
		public int? AlarmActionPK
		{
			get => _alarmActionPK;
			set => SetProperty(ref _alarmActionPK, value);
		}

		/// <summary>
		/// Идентификатор тревоги
		/// </summary>
		[DataMember]
		public int AlarmPK
		{
			get => _alarmPK;
			set => SetProperty(ref _alarmPK, value);
		}

		/// <summary>
		/// Дата события
		/// </summary>
		[DataMember]
		public DateTime LogDate
		{
			get => _logDate;
			set => SetProperty(ref _logDate, value);
		}

		/// <summary>
		/// Дополнительные флаги по событию
		/// </summary>
		[DataMember]
		public AlarmDetailLogFlags LogFlags
		{
			get => _logFlags;
			set => SetProperty(ref _logFlags, value);
		}

		/// <summary>
		/// Тип события
		/// </summary>
		[DataMember]
		public AlarmDetailLogType LogType
		{
			get => _logType;
			set => SetProperty(ref _logType, value);
		}

		/// <summary>
		/// Новое состояние
		/// </summary>
		[DataMember]
		public string NewState
		{
			get => _newState;
			set => SetProperty(ref _newState, value);
		}

		/// <summary>
		/// Имя оператора
		/// </summary>
		[DataMember]
		public string OperatorName
		{
			get => _operatorName;
			set => SetProperty(ref _operatorName, value);
		}

		/// <summary>
		/// Идентификатор оператора
		/// </summary>
		[DataMember]
		public int? OperatorPK
		{
			get => _operatorPK;
			set => SetProperty(ref _operatorPK, value);
		}

		/// <summary>
		/// Код записи
		/// </summary>
		[DataMember]
		public int Pk
		{
			get => _pk;
			// Pk has a private setter here, unlike in AlarmActionParamLog, so within this class
			// the key changes only through Refresh or EntityId.
			private set => SetProperty(ref _pk, value);
		}

		/// <summary>
		/// Предыдущее состояние
		/// </summary>
		[DataMember]
		public string PrevState
		{
			get => _prevState;
			set => SetProperty(ref _prevState, value);
		}

		/// <summary>
		/// IP источника события
		/// </summary>
		[DataMember]
		public string SourceIP
		{
			get => _sourceIP;
			set => SetProperty(ref _sourceIP, value);
		}

		/// <summary>
		/// Версия последних изменений
		/// </summary>
		[DataMember]
		public long Version
		{
			get => _version;
			// The setter is private; within this class Version is assigned only by Refresh, which
			// copies it even in auto-sync mode.
			private set => SetProperty(ref _version, value);
		}

		/// <summary>
		/// The parameterless constructor leaves every field at its initializer or default, for
		/// example LogDate at DateTime.MinValue and LogType at the enum's zero value.
		/// </summary>
		public AlarmDetailLog()
		{
		}
	}
}
