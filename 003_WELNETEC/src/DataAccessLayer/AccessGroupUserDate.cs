using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Объекты запланированных дат и времени
	/// </summary>
	[DataContract]
	public class AccessGroupUserDate : WelnetecEntity, IDatastoreEntity, IAccessGroupUserDate
	{
		/// <summary>
		/// Not nullable: every scheduled date belongs to exactly one assignment, unlike the
		/// optional owner node.
		/// </summary>
		private int _accessGroupUser_fk;
		private long _createVersion;
		private bool _isDeleted;
		/// <summary>
		/// Starts as an empty string rather than null, so it has a value before any load.
		/// </summary>
		private string _ownerData = string.Empty;
		private int? _ownerNode_fk;
		private int _pk;
		private DateTime _validFrom;
		private DateTime _validUntil;
		private long _version;
		private AccessGroupUser _accessGroupUserRef;
		private Node _ownerNodeRef;

		protected override int EntityId { get => _pk; set => Pk = value; }

		/// <summary>
		/// Same rule as the other entities: with bAutoSyncOnly set, only CreateVersion, Pk and
		/// Version are taken from the fresh copy, and the foreign key, validity dates and owner
		/// fields are kept.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			AccessGroupUserDate original = (AccessGroupUserDate)originalEntity;
			AccessGroupUserDate fresh = (AccessGroupUserDate)freshEntity;

			if (!bAutoSyncOnly && NeoCompare.Compare(AccessGroupUser_fk, original.AccessGroupUser_fk))
				AccessGroupUser_fk = fresh.AccessGroupUser_fk;
			if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare(OwnerData, original.OwnerData))
				OwnerData = fresh.OwnerData;
			if (!bAutoSyncOnly && NeoCompare.Compare(OwnerNode_fk, original.OwnerNode_fk))
				OwnerNode_fk = fresh.OwnerNode_fk;
			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare(ValidFrom, original.ValidFrom))
				ValidFrom = fresh.ValidFrom;
			if (!bAutoSyncOnly && NeoCompare.Compare(ValidUntil, original.ValidUntil))
				ValidUntil = fresh.ValidUntil;
			if (NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		/// <summary>
		/// Ссылка на назначение прав
		/// </summary>
		[DataMember]
		public int AccessGroupUser_fk
		{
			get => GetForeignKey(ref _accessGroupUser_fk, _accessGroupUserRef);
			set => SetForeignKey(ref _accessGroupUser_fk, value, ref _accessGroupUserRef);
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
		/// Данные для строки, которая характеризует время занятия в календаре
		/// </summary>
		[DataMember]
		public string OwnerData
		{
			get => _ownerData;
			set => SetProperty(ref _ownerData, value);
		}

		/// <summary>
		/// Ссылка на сервер в сети
		/// </summary>
		[DataMember]
		public int? OwnerNode_fk
		{
			get => GetForeignKey(ref _ownerNode_fk, _ownerNodeRef);
			set => SetForeignKey(ref _ownerNode_fk, value, ref _ownerNodeRef);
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
		/// Дата, начиная с которой работает срок действия (включая эту дату)
		/// </summary>
		[DataMember]
		public DateTime ValidFrom
		{
			// Inclusive lower bound of the validity period.
			get => _validFrom;
			set => SetProperty(ref _validFrom, value);
		}

		/// <summary>
		/// Дата, заканчивая которой срок действия больше не действует (включая эту дату)
		/// </summary>
		[DataMember]
		public DateTime ValidUntil
		{
			// Inclusive upper bound as well. For example, a period from 1 to 10 covers both day 1
			// and day 10.
			get => _validUntil;
			set => SetProperty(ref _validUntil, value);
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
		/// Ссылка на назначение прав
		/// </summary>
		public AccessGroupUser AccessGroupUser
		{
			get => GetReference(ref _accessGroupUserRef, _accessGroupUser_fk);
			set => SetReference(ref _accessGroupUserRef, value, ref _accessGroupUser_fk);
		}

		/// <summary>
		/// Ссылка на сервер в сети
		/// </summary>
		public Node OwnerNode
		{
			get => GetReference(ref _ownerNodeRef, _ownerNode_fk);
			set => SetReference(ref _ownerNodeRef, value, ref _ownerNode_fk);
		}

		public AccessGroupUserDate()
		{
		}
	}
}
