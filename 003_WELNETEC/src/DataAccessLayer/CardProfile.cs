/*
 * Represents a card profile row: a named set of field definitions, kept in a folder and a
 * segmentation profile, whose fields lie at offsets within card data. Length and Match work over
 * the CardProfileFields collection loaded through the entity context, while GetProfileLength and
 * IsProtected query the WELNETEC4Main context directly. Refresh merges a freshly loaded copy into
 * this instance field by field. The DataMember properties carry the serialized state, and the key
 * and version values can be set only inside the class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Common.Logic;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class CardProfile : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IFolderObject, ISegmentedObject, INamedObject, NeoLinq.IContextEntity, IDatabaseEntity, IDatastoreEntity, INamedEntity, ICardProfile
	{
		private long _createVersion;
		private int? _folder_fk;
		private bool _isDeleted;
		private int _pk;
		private int? _segmentationProfile_fk;
		private long _version;
		private Folder _folderRef;
		private SegmentationProfile _segmentationProfileRef;
		private string _name = string.Empty;
		
		
		public CardProfile()
		{ }
		
		/// <summary>
		/// Two profiles match when their field counts are equal and every incoming field finds some
		/// stored field for which CardDataLogic.FieldsMatch holds, so the order of the fields does
		/// not matter. The count covers every loaded field, including those marked deleted.
		/// </summary>
		public bool Match(List<CardProfileField> cardProfileFields)
		{
			if (CardProfileFields.Count() != cardProfileFields.Count())
			{
				return false;
			}

			foreach (var cardProfileField in cardProfileFields)
			{
				if (!CardProfileFields.ToList().Any(x => CardDataLogic.FieldsMatch(x, cardProfileField)))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// End offset of the furthest live field. For fields at StartPos 0 with length 4 and at
		/// StartPos 4 with length 8, the result is 12. The Any check stops Max from throwing on an
		/// empty sequence.
		/// </summary>
		public int Length => CardProfileFields.Any(c => !c.IsDeleted) ? CardProfileFields.Where(c => !c.IsDeleted).Max(c => c.FieldLength + c.StartPos) : 0;

		/// <summary>
		/// Queries the database instead of the loaded collection. Max over an empty set has no
		/// result, so it is taken as nullable and a profile with no live fields returns 0 here as Length does.
		/// </summary>
		public int GetProfileLength(WELNETEC4Main pDB)
		{
			var iProfilePK = Pk;
			return pDB.CardProfileFields.Where(pf => pf.CardProfile_fk == iProfilePK && !pf.IsDeleted).Max(pf => (int?)(pf.FieldLength + pf.StartPos)) ?? 0;
		}

		public bool Validate(out string strMessage)
		{
			// Only the fields left by NotDeleted are handed to CardProfileLogic, so deleted fields
			// take no part in validation.
			return CardProfileLogic.Validate(this, CardProfileFields.NotDeleted(), out strMessage);
		}

		public bool IsProtected
		{
			get
			{
				var pMain = Context;

				// A profile is protected when a live node reference names this Pk in the
				// CardProfiles table and its owner node's device type is the reserved driver. The
				// table name is checked because ReferencePK alone does not say which table the key
				// belongs to.
				return pMain.NodeReferences.Where(nr => nr.ReferencePK == Pk &&
					nr.ReferenceTable == pMain.CardProfiles.TableName && !nr.IsDeleted && nr.OwnerNode.Device.DeviceType.DeviceTypeID == Solrovia.InternalDrivers.ReservedDriverId)
					.Any();
			}
		}

		protected override int EntityId
		{
			get { return _pk; }
			// Writes go through the Pk property rather than the field, so they take the same
			// SetProperty path as any other key change.
			set { Pk = value; }
		}

		protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			var OriginalE = (CardProfile)originalEntity;
			var FreshE = (CardProfile)freshEntity;


			// When bAutoSyncOnly is true, only CreateVersion, Pk and Version are considered. Each
			// field is replaced by the fresh value only when NeoCompare.Compare on the current and
			// original values returns true.
			if (NeoLinq.NeoCompare.Compare(this.CreateVersion, OriginalE.CreateVersion))
				this.CreateVersion = FreshE.CreateVersion;
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Folder_fk, OriginalE.Folder_fk))
				this.Folder_fk = FreshE.Folder_fk;
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.IsDeleted, OriginalE.IsDeleted))
				this.IsDeleted = FreshE.IsDeleted;
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Name, OriginalE.Name))
				this.Name = FreshE.Name;
			if (NeoLinq.NeoCompare.Compare(this.Pk, OriginalE.Pk))
				this.Pk = FreshE.Pk;
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.SegmentationProfile_fk, OriginalE.SegmentationProfile_fk))
				this.SegmentationProfile_fk = FreshE.SegmentationProfile_fk;
			if (NeoLinq.NeoCompare.Compare(this.Version, OriginalE.Version))
				this.Version = FreshE.Version;
		}

		#region Extended Properties

		[DataMember]
		public long CreateVersion { get { return _createVersion; } private set { SetProperty(ref _createVersion, value, "CreateVersion"); } }
		[DataMember]
		public int? Folder_fk { get { return GetForeignKey(ref _folder_fk, _folderRef); } set { SetForeignKey(ref _folder_fk, value, ref _folderRef, "Folder_fk"); } }
		[DataMember]
		public bool IsDeleted { get { return _isDeleted; } private set { SetProperty(ref _isDeleted, value, "IsDeleted"); } }
		[DataMember]
		public string Name { get { return _name; } set { SetProperty(ref _name, value, "Name"); } }
		[DataMember]
		public int Pk { get { return _pk; } private set { SetProperty(ref _pk, value, "Pk"); } }
		[DataMember]
		public int? SegmentationProfile_fk { get { return GetForeignKey(ref _segmentationProfile_fk, _segmentationProfileRef); } set { SetForeignKey(ref _segmentationProfile_fk, value, ref _segmentationProfileRef, "SegmentationProfile_fk"); } }
		[DataMember]
		public long Version { get { return _version; } private set { SetProperty(ref _version, value, "Version"); } }
		#endregion

		#region Extended Reference References

		/// <summary>
		/// Cards and CardProfileFields are marked IgnoreDataMember, and Folder and
		/// SegmentationProfile carry no DataMember, so under the DataContract only the key values
		/// are serialized, not the related entities.
		/// </summary>
		[IgnoreDataMember]
		public NeoLinq.NeoEntityCollection<Card> Cards { get { return GetCollection<Card>(o => o.CardProfile_fk); } }
		public Folder Folder { get { return GetReference(ref _folderRef, _folder_fk); } set { SetReference(ref _folderRef, value, ref _folder_fk, "Folder"); } }
		public SegmentationProfile SegmentationProfile { get { return GetReference(ref _segmentationProfileRef, _segmentationProfile_fk); } set { SetReference(ref _segmentationProfileRef, value, ref _segmentationProfile_fk, "SegmentationProfile"); } }
		[IgnoreDataMember]
		public NeoLinq.NeoEntityCollection<CardProfileField> CardProfileFields { get { return GetCollection<CardProfileField>(o => o.CardProfile_fk); } }
		#endregion
	}
}
