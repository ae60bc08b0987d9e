/*
 * Holds one stored argument value of an alarm action, linking an AlarmAction to the
 * MethodParamDesc that describes the argument and keeping the value itself as a string. Every data
 * member is written through WelnetecEntity helpers, and Refresh merges a freshly loaded copy into
 * this instance field by field, with an auto-sync mode that touches only the identity and version
 * fields.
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
	/// Параметры действия
	/// </summary>
	[DataContract]
	public class AlarmActionParam : WelnetecEntity, IDatastoreEntity, IAlarmActionParam
	{
		/// <summary>
		/// Key and reference fields come in pairs (_alarmAction_fk with _alarmActionRef,
		/// _methodParamDesc_fk with _methodParamDescRef); the key property and the navigation
		/// property both hand the same pair to the base helpers, so changes should go through those
		/// properties, not the fields.
		/// </summary>
		private int _alarmAction_fk;
		private long _createVersion;
		private bool _isDeleted;
		private int _methodParamDesc_fk;
		private int _pk;
		private string _value = string.Empty;
		private long _version;
		private AlarmAction _alarmActionRef;
		private MethodParamDesc _methodParamDescRef;

		/// <summary>
		/// The base class reads the identity straight from _pk but writes it through Pk, so an
		/// assigned key still passes through SetProperty.
		/// </summary>
		protected override int EntityId { get => _pk; set => Pk = value; }

		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			AlarmActionParam original = (AlarmActionParam)originalEntity;
			AlarmActionParam fresh = (AlarmActionParam)freshEntity;

			// Each property is taken from fresh only where NeoCompare.Compare of its current and
			// original value returns true; when bAutoSyncOnly is true only CreateVersion, Pk and
			// Version are considered, and AlarmAction_fk, IsDeleted, MethodParamDesc_fk and Value
			// are left as they are.
			if (!bAutoSyncOnly && NeoCompare.Compare(AlarmAction_fk, original.AlarmAction_fk))
				AlarmAction_fk = fresh.AlarmAction_fk;
			if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare(MethodParamDesc_fk, original.MethodParamDesc_fk))
				MethodParamDesc_fk = fresh.MethodParamDesc_fk;
			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare(Value, original.Value))
				Value = fresh.Value;
			if (NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		/// <summary>
		/// Ссылка на действие
		/// </summary>
		[DataMember]
		public int AlarmAction_fk
		{
			get => GetForeignKey(ref _alarmAction_fk, _alarmActionRef);
			set => SetForeignKey(ref _alarmAction_fk, value, ref _alarmActionRef);
		}

		/// <summary>
		/// Создаваемая версия
		/// </summary>
		[DataMember]
		public long CreateVersion
		{
			get => _createVersion;
			private set => SetProperty(ref _createVersion, value);
		}

		/// <summary>
		/// Флаг, что элемент был удален из родительского объекта
		/// </summary>
		[DataMember]
		public bool IsDeleted
		{
			get => _isDeleted;
			private set => SetProperty(ref _isDeleted, value);
		}

		/// <summary>
		/// Ссылка на описание аргумента
		/// </summary>
		[DataMember]
		public int MethodParamDesc_fk
		{
			get => GetForeignKey(ref _methodParamDesc_fk, _methodParamDescRef);
			set => SetForeignKey(ref _methodParamDesc_fk, value, ref _methodParamDescRef);
		}

		/// <summary>
		/// Код записи
		/// </summary>
		[DataMember]
		public int Pk
		{
			get => _pk;
			private set => SetProperty(ref _pk, value);
		}

		/// <summary>
		/// Значение аргумента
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
		/// Ссылка на действие
		/// </summary>
		public AlarmAction AlarmAction
		{
			// Not a DataMember, so under the DataContract only AlarmAction_fk is serialized, and
			// the referenced entity is obtained through GetReference from the stored key.
			get => GetReference(ref _alarmActionRef, _alarmAction_fk);
			set => SetReference(ref _alarmActionRef, value, ref _alarmAction_fk);
		}

		/// <summary>
		/// Ссылка на описание аргумента
		/// </summary>
		public MethodParamDesc MethodParamDesc
		{
			get => GetReference(ref _methodParamDescRef, _methodParamDesc_fk);
			set => SetReference(ref _methodParamDescRef, value, ref _methodParamDesc_fk);
		}

		public AlarmActionParam()
		{
		}
	}
}
