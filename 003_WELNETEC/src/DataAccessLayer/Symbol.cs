/*
 * Change-tracked entity for a named symbol that holds raw byte data, its SymbolFormat and an
 * optional numeric ID, along with soft-delete and version fields. Refresh merges a fresh copy, and
 * an original snapshot decides which fields are replaced. Three read-only collections list the
 * alarm actions, auto actions and node types that point at this symbol through their own foreign
 * keys, and serialization leaves them out.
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
		public class Symbol: WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, INamedObject, IContextEntity, IDatabaseEntity, IDatastoreEntity, INamedEntity, ISymbol { 

			private long _createVersion;
			/// <summary>
			/// The field starts null, unlike Name, which starts as an empty string.
			/// </summary>
			private byte[] _data;
			private SymbolFormat _dataFormat;
			private bool _isDeleted;
			private string _name = string.Empty;
			private int _pk;
			private int? _symbolID;
			private long _version;

			/// <summary>
			/// The getter reads _pk directly, and the setter goes through the private Pk setter.
			/// </summary>
			protected override int EntityId {
			    get { return _pk; }
			    set { Pk = value; }
			}
				
			/// <summary>
			/// The casts throw for non-Symbol arguments. A field is replaced from the fresh copy
			/// only when NeoCompare.Compare of its current and original values returns true. With
			/// bAutoSyncOnly set, Data, DataFormat, IsDeleted, Name and SymbolID are left alone,
			/// and only CreateVersion, Pk and Version can change.
			/// </summary>
			protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
			{
				Symbol originalSymbol = (Symbol) originalEntity;
				Symbol freshSymbol = (Symbol) freshEntity;
		
				if (NeoCompare.Compare(this.CreateVersion, originalSymbol.CreateVersion))
					this.CreateVersion = freshSymbol.CreateVersion;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.Data, originalSymbol.Data))
					this.Data = freshSymbol.Data;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.DataFormat, originalSymbol.DataFormat))
					this.DataFormat = freshSymbol.DataFormat;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalSymbol.IsDeleted))
					this.IsDeleted = freshSymbol.IsDeleted;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.Name, originalSymbol.Name))
					this.Name = freshSymbol.Name;
				if (NeoCompare.Compare(this.Pk, originalSymbol.Pk))
					this.Pk = freshSymbol.Pk;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.SymbolID, originalSymbol.SymbolID))
					this.SymbolID = freshSymbol.SymbolID;
				if (NeoCompare.Compare(this.Version, originalSymbol.Version))
					this.Version = freshSymbol.Version;
			}
				
			[DataMember]
			public long CreateVersion {
				get { return _createVersion; }
				private set { SetProperty(ref _createVersion, value); }
			}

			[DataMember]
			public byte[] Data {
				get { return _data; }
				set { SetProperty(ref _data, value); }
			}

			[DataMember]
			public SymbolFormat DataFormat {
				get { return _dataFormat; }
				set { SetProperty(ref _dataFormat, value); }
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

			/// <summary>
			/// Nullable, so a symbol may have no ID.
			/// </summary>
			[DataMember]
			public int? SymbolID {
				get { return _symbolID; }
				set { SetProperty(ref _symbolID, value); }
			}

			[DataMember]
			public long Version {
				get { return _version; }
				private set { SetProperty(ref _version, value); }
			}
			
			/// <summary>
			/// Each getter calls GetCollection again, with a selector that names the child row's
			/// foreign key, here Symbol_fk. IgnoreDataMember keeps these collections out of the
			/// serialized contract.
			/// </summary>
			[IgnoreDataMember]
			public NeoEntityCollection<AlarmAction> AlarmActions { get { return GetCollection<AlarmAction>(o=>o.Symbol_fk); } }
			[IgnoreDataMember]
			public NeoEntityCollection<AutoAction> AutoActions { get { return GetCollection<AutoAction>(o=>o.Symbol_fk); } }
			/// <summary>
			/// Node types link through DefaultSymbol_fk rather than Symbol_fk.
			/// </summary>
			[IgnoreDataMember]
			public NeoEntityCollection<NodeType> DefaultSymbolNodeTypes { get { return GetCollection<NodeType>(o=>o.DefaultSymbol_fk); } }
	}
}
