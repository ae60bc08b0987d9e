/*
 * Logs the value an alarm action parameter had, as an entry tied to an AlarmActionLog by key and
 * reference. Unlike AlarmActionParam, the parameter description is kept only as the plain number
 * MethodParamDescPK with no navigation property. Refresh merges a fresh copy field by field, and
 * in auto-sync mode it touches only Pk and Version.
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
	/// Объект хранит параметры действий тревоги
	/// </summary>
	[DataContract]
	public class AlarmActionParamLog : WelnetecEntity, IAlarmActionParamLog
	{
		/// <summary>
		/// _alarmActionLog_fk and _alarmActionLogRef are the only key/reference pair here;
		/// AlarmActionLog_fk and AlarmActionLog both hand these same two fields to the base
		/// helpers.
		/// </summary>
		private int _alarmActionLog_fk;
		private DateTime _logDate;
		private int _methodParamDescPK;
		private int _pk;
		private string _value = string.Empty;
		private long _version;
		private AlarmActionLog _alarmActionLogRef;

		protected override int EntityId { get => _pk; set => Pk = value; }

		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			AlarmActionParamLog original = (AlarmActionParamLog)originalEntity;
			AlarmActionParamLog fresh = (AlarmActionParamLog)freshEntity;

			// Without bAutoSyncOnly every field is copied from fresh where NeoCompare.Compare of
			// the current and original value returns true; this entity has no CreateVersion, so
			// auto-sync affects only Pk and Version.
			if (!bAutoSyncOnly && NeoCompare.Compare(AlarmActionLog_fk, original.AlarmActionLog_fk))
				AlarmActionLog_fk = fresh.AlarmActionLog_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare(LogDate, original.LogDate))
				LogDate = fresh.LogDate;
			if (!bAutoSyncOnly && NeoCompare.Compare(MethodParamDescPK, original.MethodParamDescPK))
				MethodParamDescPK = fresh.MethodParamDescPK;
			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare(Value, original.Value))
				Value = fresh.Value;
			if (NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		/// <summary>
		/// Ссылка на действие в журнале событий
		/// </summary>
		[DataMember]
		public int AlarmActionLog_fk
		{
			get => GetForeignKey(ref _alarmActionLog_fk, _alarmActionLogRef);
			set => SetForeignKey(ref _alarmActionLog_fk, value, ref _alarmActionLogRef);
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
		/// Код параметра
		/// </summary>
		[DataMember]
		public int MethodParamDescPK
		{
			// No reference field is paired with this number, unlike the _fk properties, so it is
			// set through plain SetProperty.
			get => _methodParamDescPK;
			set => SetProperty(ref _methodParamDescPK, value);
		}

		/// <summary>
		/// Код записи
		/// </summary>
		[DataMember]
		public int Pk
		{
			get => _pk;
			// The setter is public here, so callers can assign the key directly as well as through
			// EntityId.
			set => SetProperty(ref _pk, value);
		}

		/// <summary>
		/// Значение параметра
		/// </summary>
		[DataMember]
		public string Value
		{
			get => _value;
			set => SetProperty(ref _value, value);
		}

		/// <summary>
		/// Версия последних изменений
		/// </summary>
		[DataMember]
		public long Version
		{
			get => _version;
			private set => SetProperty(ref _version, value);
		}

		/// <summary>
		/// Ссылка на действие в журнале событий
		/// </summary>
		public AlarmActionLog AlarmActionLog
		{
			get => GetReference(ref _alarmActionLogRef, _alarmActionLog_fk);
			set => SetReference(ref _alarmActionLogRef, value, ref _alarmActionLog_fk);
		}

		public AlarmActionParamLog()
		{
		}
	}
}
