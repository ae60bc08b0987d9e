using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;

using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Группа прав для назначения пользователям и АРМам
	/// </summary>
	[DataContract]
	public class AccessGroup : WelnetecEntity, IFolderObject, ISegmentedObject, INamedObject, IDatastoreEntity, IAccessGroup
	{
		private long _createVersion;
		private string _description = string.Empty;
		/// <summary>
		/// Nullable: a group need not lie in a folder, have a private user or be bound to a
		/// segmentation profile.
		/// </summary>
		private int? _folder_fk;
		private bool _isDeleted;
		private string _name = string.Empty;
		private int _pk;
		private int? _privateUser_fk;
		private int? _segmentationProfile_fk;
		private long _version;
		private Folder _folderRef;
		private User _privateUserRef;
		private SegmentationProfile _segmentationProfileRef;

		/// <summary>
		/// The setter goes through Pk rather than the field, so an identity change still passes
		/// through SetProperty like any other edit.
		/// </summary>
		protected override int EntityId { get => _pk; set => Pk = value; }

		/// <summary>
		/// Copies fields from the fresh database copy only where NeoCompare.Compare accepts the
		/// current value against the original snapshot. With bAutoSyncOnly set, only CreateVersion,
		/// Pk and Version are taken; the user-editable fields stay as they are.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			AccessGroup original = (AccessGroup)originalEntity;
			AccessGroup fresh = (AccessGroup)freshEntity;

			// CreateVersion, Pk and Version are refreshed even in auto-sync mode because they are
			// never edited through public setters here.
			if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare(Description, original.Description))
				Description = fresh.Description;
			if (!bAutoSyncOnly && NeoCompare.Compare(Folder_fk, original.Folder_fk))
				Folder_fk = fresh.Folder_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare(Name, original.Name))
				Name = fresh.Name;
			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare(PrivateUser_fk, original.PrivateUser_fk))
				PrivateUser_fk = fresh.PrivateUser_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare(SegmentationProfile_fk, original.SegmentationProfile_fk))
				SegmentationProfile_fk = fresh.SegmentationProfile_fk;
			if (NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		/// <summary>
		/// Версия создания группы
		/// </summary>
		[DataMember]
		public long CreateVersion
		{
			get => _createVersion;
			private set => SetProperty(ref _createVersion, value);
		}

		/// <summary>
		/// Описание группы доступа
		/// </summary>
		[DataMember]
		public string Description
		{
			get => _description;
			set => SetProperty(ref _description, value);
		}

		/// <summary>
		/// Ссылка на папку, в которой лежит группа
		/// </summary>
		[DataMember]
		public int? Folder_fk
		{
			// The key and the cached Folder object are kept as a pair: the getter reads the key
			// together with the cached reference, and setting the key passes the reference field
			// to SetForeignKey as well.
			get => GetForeignKey(ref _folder_fk, _folderRef);
			set => SetForeignKey(ref _folder_fk, value, ref _folderRef);
		}

		/// <summary>
		/// Флаг, что группа прав была удалена
		/// </summary>
		[DataMember]
		public bool IsDeleted
		{
			get => _isDeleted;
			private set => SetProperty(ref _isDeleted, value);
		}

		/// <summary>
		/// Название группы
		/// </summary>
		[DataMember]
		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		/// <summary>
		/// Код группы прав
		/// </summary>
		[DataMember]
		public int Pk
		{
			get => _pk;
			private set => SetProperty(ref _pk, value);
		}

		/// <summary>
		/// Ссылка на пользователя, которого можно удалить при удалении личной группы любимцев
		/// </summary>
		[DataMember]
		public int? PrivateUser_fk
		{
			get => GetForeignKey(ref _privateUser_fk, _privateUserRef);
			set => SetForeignKey(ref _privateUser_fk, value, ref _privateUserRef);
		}

		/// <summary>
		/// Ссылка на профиль сегментации, к которому привязана группа прав доступа
		/// </summary>
		[DataMember]
		public int? SegmentationProfile_fk
		{
			get => GetForeignKey(ref _segmentationProfile_fk, _segmentationProfileRef);
			set => SetForeignKey(ref _segmentationProfile_fk, value, ref _segmentationProfileRef);
		}

		/// <summary>
		/// Версия последних изменений группы прав доступа
		/// </summary>
		[DataMember]
		public long Version
		{
			get => _version;
			private set => SetProperty(ref _version, value);
		}

		/// <summary>
		/// Ссылка на папку, в которой лежит группа
		/// </summary>
		public Folder Folder
		{
			// The mirror of Folder_fk: assigning an object goes through SetReference, which also
			// receives the key field.
			get => GetReference(ref _folderRef, _folder_fk);
			set => SetReference(ref _folderRef, value, ref _folder_fk);
		}

		/// <summary>
		/// Ссылка на пользователя, которого можно удалить при удалении личной группы любимцев
		/// </summary>
		public User PrivateUser
		{
			get => GetReference(ref _privateUserRef, _privateUser_fk);
			set => SetReference(ref _privateUserRef, value, ref _privateUser_fk);
		}

		/// <summary>
		/// Ссылка на профиль сегментации, к которому привязана группа прав доступа
		/// </summary>
		public SegmentationProfile SegmentationProfile
		{
			get => GetReference(ref _segmentationProfileRef, _segmentationProfile_fk);
			set => SetReference(ref _segmentationProfileRef, value, ref _segmentationProfile_fk);
		}

		/// <summary>
		/// Ссылка из объектов элементов группы
		/// </summary>
		[IgnoreDataMember]
		public NeoEntityCollection<AccessGroupMember> AccessGroupMembers
		{
			// Built from AccessGroupMember rows whose AccessGroup_fk points here; it is excluded
			// from the data contract, so it is not sent with the group.
			get => GetCollection<AccessGroupMember>(o => o.AccessGroup_fk);
		}

		/// <summary>
		/// Ссылка из объектов назначений
		/// </summary>
		[IgnoreDataMember]
		public NeoEntityCollection<AccessGroupUser> AccessGroupUsers
		{
			get => GetCollection<AccessGroupUser>(o => o.AccessGroup_fk);
		}

		public AccessGroup()
		{
		}
	}
}
