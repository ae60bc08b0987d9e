/*
 * Change-tracked entity for a named tag with soft-delete and version fields. Refresh merges a
 * fresh copy, and an original snapshot decides which fields are replaced. NodeTags lists the
 * node-tag rows whose Tag_fk points at this tag.
 */
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Common;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Abstractions.Enums;


namespace WELNETEC.DataAccessLayer {
	[DataContract]
		public class Tag: WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, INamedObject, IContextEntity, IDatabaseEntity, IDatastoreEntity, INamedEntity, ITag { 

			private long _createVersion;
			private bool _isDeleted;
			private string _name = string.Empty;
			private int _pk;
			private long _version;

			/// <summary>
			/// Reads _pk directly but writes through the private Pk setter, which calls
			/// SetProperty.
			/// </summary>
			protected override int EntityId {
			    get { return _pk; }
			    set { Pk = value; }
			}
				
			/// <summary>
			/// The casts throw for non-Tag arguments. bAutoSyncOnly guards only Name and IsDeleted.
			/// CreateVersion, Pk and Version are refreshed whenever NeoCompare.Compare of the
			/// current and original values returns true.
			/// </summary>
			protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
			{
				Tag originalTag = (Tag) originalEntity;
				Tag freshTag = (Tag) freshEntity;
		
				if (NeoCompare.Compare(this.CreateVersion, originalTag.CreateVersion))
					this.CreateVersion = freshTag.CreateVersion;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalTag.IsDeleted))
					this.IsDeleted = freshTag.IsDeleted;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.Name, originalTag.Name))
					this.Name = freshTag.Name;
				if (NeoCompare.Compare(this.Pk, originalTag.Pk))
					this.Pk = freshTag.Pk;
				if (NeoCompare.Compare(this.Version, originalTag.Version))
					this.Version = freshTag.Version;
			}
				
			[DataMember]
			public long CreateVersion {
				get { return _createVersion; }
				private set { SetProperty(ref _createVersion, value); }
			}

			[DataMember]
			public bool IsDeleted {
				get { return _isDeleted; }
				private set { SetProperty(ref _isDeleted, value); }
			}

			[DataMember]
			public string Name {
				get { return _name; }
				set { SetProperty(ref _name, value); }
			}

			[DataMember]
			public int Pk {
				get { return _pk; }
				private set { SetProperty(ref _pk, value); }
			}

			[DataMember]
			public long Version {
				get { return _version; }
				private set { SetProperty(ref _version, value); }
			}
			
			/// <summary>
			/// GetCollection builds this on every read, using Tag_fk as the key, and
			/// IgnoreDataMember keeps it out of serialization.
			/// </summary>
			[IgnoreDataMember]
			public NeoEntityCollection<NodeTag> NodeTags { get { return GetCollection<NodeTag>(o=>o.Tag_fk); } }
	}
}
