using System.ComponentModel;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Xml.Serialization;
using System.Linq;
using System.Linq.Expressions;
using System;
using System.Data.Linq;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
	[DataContract()]
	public partial class AreaOfResponsibilityExpression : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.IAreaOfResponsibilityExpression
	{
		#region Private Fields

		/// <summary>
		/// field to hold column value or loaded from other table if original value set to default.
		/// </summary>
		private int? _alarmType_fk;

		/// <summary>
		/// field to hold column value or loaded from other table if original value set to default.
		/// </summary>
		private int _areaOfResponsibility_fk;

		/// <summary>
		/// Backing Store for Comparator property
		/// </summary>
		private Solrovia.Unison.Abstractions.Enums.TermComparator? _comparator;

		/// <summary>
		/// Backing Store for ComparisonValue property
		/// </summary>
		private string _comparisonValue;

		/// <summary>
		/// Backing Store for CreateVersion property
		/// </summary>
		private long _createVersion;

		/// <summary>
		/// Backing Store for IsDeleted property
		/// </summary>
		private bool _isDeleted;

		/// <summary>
		/// field to hold column value or loaded from other table if original value set to default.
		/// </summary>
		private int? _nodePropertyDefinition_fk;

		/// <summary>
		/// field to hold column value or loaded from other table if original value set to default.
		/// </summary>
		private int? _parent_fk;

		/// <summary>
		/// Backing Store for Pk property
		/// </summary>
		private int _pk;

		/// <summary>
		/// Backing Store for TreePath property
		/// </summary>
		private string _treePath;

		/// <summary>
		/// Backing Store for Type property
		/// </summary>
		private Solrovia.Unison.Abstractions.Enums.ExpressionType _type;

		/// <summary>
		/// Backing Store for Version property
		/// </summary>
		private long _version;

		/// <summary>
		/// Cached related entity; the foreign key field and this reference are kept together by
		/// GetForeignKey, SetForeignKey, GetReference and SetReference, so change both through the
		/// properties rather than the fields.
		/// </summary>
		private AlarmType _alarmTypeRef;

		private AreaOfResponsibility _areaOfResponsibilityRef;

		private NodePropertyDefinition _nodePropertyDefinitionRef;

		private AreaOfResponsibilityExpression _parentRef;

		#endregion Private Fields

		#region Public Properties

		/// <summary>
		/// Foreign Key (EntityRef.FieldMember) to [AlarmType.Pk]
		/// </summary>
		[DataMember()]
		public int? AlarmType_fk
		{
			get
			{
				// The key is read through the loaded reference when one is held, so it stays in
				// step with an AlarmType assigned by object before it has been saved.
				return GetForeignKey(ref _alarmType_fk, _alarmTypeRef);
			}
			set
			{
				// Setting the key clears the cached reference through the out parameter, so the
				// AlarmType property reloads from the new key on its next read.
				SetForeignKey(ref _alarmType_fk, value, ref _alarmTypeRef);
			}
		}

		/// <summary>
		/// Foreign Key (EntityRef.FieldMember) to [AreaOfResponsibility.Pk]
		/// </summary>
		[DataMember()]
		public int AreaOfResponsibility_fk
		{
			get
			{
				return GetForeignKey(ref _areaOfResponsibility_fk, _areaOfResponsibilityRef);
			}
			set
			{
				SetForeignKey(ref _areaOfResponsibility_fk, value, ref _areaOfResponsibilityRef);
			}
		}

		[DataMember()]
		public Solrovia.Unison.Abstractions.Enums.TermComparator? Comparator
		{
			get
			{
				return _comparator;
			}
			set
			{
				SetProperty(ref _comparator, value);
			}
		}

		[DataMember()]
		public string ComparisonValue
		{
			get
			{
				return _comparisonValue;
			}
			set
			{
				SetProperty(ref _comparisonValue, value);
			}
		}

		[DataMember()]
		public long CreateVersion
		{
			get
			{
				return _createVersion;
			}
			private set
			{
				SetProperty(ref _createVersion, value);
			}
		}

		[DataMember()]
		public bool IsDeleted
		{
			get
			{
				return _isDeleted;
			}
			private set
			{
				SetProperty(ref _isDeleted, value);
			}
		}

		/// <summary>
		/// Foreign Key (EntityRef.FieldMember) to [NodePropertyDefinition.Pk]
		/// </summary>
		[DataMember()]
		public int? NodePropertyDefinition_fk
		{
			get
			{
				return GetForeignKey(ref _nodePropertyDefinition_fk, _nodePropertyDefinitionRef);
			}
			set
			{
				SetForeignKey(ref _nodePropertyDefinition_fk, value, ref _nodePropertyDefinitionRef);
			}
		}

		/// <summary>
		/// Foreign Key (EntityRef.FieldMember) to [AreaOfResponsibilityExpression.Pk]
		/// </summary>
		[DataMember()]
		public int? Parent_fk
		{
			get
			{
				return GetForeignKey(ref _parent_fk, _parentRef);
			}
			set
			{
				SetForeignKey(ref _parent_fk, value, ref _parentRef);
			}
		}

		[DataMember()]
		public int Pk
		{
			get
			{
				return _pk;
			}
			private set
			{
				SetProperty(ref _pk, value);
			}
		}

		[DataMember()]
		public string TreePath
		{
			get
			{
				return _treePath;
			}
			private set
			{
				SetProperty(ref _treePath, value);
			}
		}

		[DataMember()]
		public Solrovia.Unison.Abstractions.Enums.ExpressionType Type
		{
			get
			{
				return _type;
			}
			set
			{
				SetProperty(ref _type, value);
			}
		}

		[DataMember()]
		public long Version
		{
			get
			{
				return _version;
			}
			private set
			{
				SetProperty(ref _version, value);
			}
		}

		public AlarmType AlarmType
		{
			get
			{
				return GetReference<AlarmType>(ref _alarmTypeRef, _alarmType_fk);
			}
			set
			{
				// Assigning the entity also writes the key field, so AlarmType_fk and AlarmType
				// never point at different rows.
				SetReference<AlarmType>(ref _alarmTypeRef, value, ref _alarmType_fk);
			}
		}

		public AreaOfResponsibility AreaOfResponsibility
		{
			get
			{
				return GetReference<AreaOfResponsibility>(ref _areaOfResponsibilityRef, _areaOfResponsibility_fk);
			}
			set
			{
				SetReference<AreaOfResponsibility>(ref _areaOfResponsibilityRef, value, ref _areaOfResponsibility_fk);
			}
		}

		public NodePropertyDefinition NodePropertyDefinition
		{
			get
			{
				return GetReference<NodePropertyDefinition>(ref _nodePropertyDefinitionRef, _nodePropertyDefinition_fk);
			}
			set
			{
				SetReference<NodePropertyDefinition>(ref _nodePropertyDefinitionRef, value, ref _nodePropertyDefinition_fk);
			}
		}

		public AreaOfResponsibilityExpression Parent
		{
			get
			{
				return GetReference<AreaOfResponsibilityExpression>(ref _parentRef, _parent_fk);
			}
			set
			{
				SetReference<AreaOfResponsibilityExpression>(ref _parentRef, value, ref _parent_fk);
			}
		}

		/// <summary>
		/// Excluded from the data contract, so serializing an expression does not walk the whole
		/// subtree; children are found by matching their Parent_fk to this Pk.
		/// </summary>
		[IgnoreDataMember()]
		public NeoEntityCollection<AreaOfResponsibilityExpression> ChildAreaOfResponsibilityExpressions
		{
			get
			{
				return GetCollection<AreaOfResponsibilityExpression>((o) => o.Parent_fk);
			}
		}

		#endregion Public Properties

		public override string ToString()
		{
			// Each missing link in the chain falls back to "???", so this never throws for an
			// expression whose area, node, alarm type or property definition is unset; AlarmType
			// takes precedence over NodePropertyDefinition.
			return $"{AreaOfResponsibility?.Node?.Name ?? "???"} : {Type} : {AlarmType?.Name ?? NodePropertyDefinition?.Name ?? "???"} {Comparator} {ComparisonValue}";
		}

		#region Partial Methods

		/// <summary>
		/// Reads the field directly but writes through Pk, so assigning the id raises the change
		/// notifications that Pk raises.
		/// </summary>
		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Applies database values field by field: a field is taken from fresh only when NeoCompare
		/// reports the current value against original, so the per-field rule is decided there. With
		/// bAutoSyncOnly set, only CreateVersion, Pk, TreePath and Version are refreshed, the
		/// columns that have no public setter here.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			AreaOfResponsibilityExpression original = (AreaOfResponsibilityExpression)originalEntity;
			AreaOfResponsibilityExpression fresh = (AreaOfResponsibilityExpression)freshEntity;

			if (!bAutoSyncOnly && NeoCompare.Compare(AlarmType_fk, original.AlarmType_fk))
				AlarmType_fk = fresh.AlarmType_fk;

			if (!bAutoSyncOnly && NeoCompare.Compare(AreaOfResponsibility_fk, original.AreaOfResponsibility_fk))
				AreaOfResponsibility_fk = fresh.AreaOfResponsibility_fk;

			if (!bAutoSyncOnly && NeoCompare.Compare(Comparator, original.Comparator))
				Comparator = fresh.Comparator;

			if (!bAutoSyncOnly && NeoCompare.Compare(ComparisonValue, original.ComparisonValue))
				ComparisonValue = fresh.ComparisonValue;

			if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;

			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;

			if (!bAutoSyncOnly && NeoCompare.Compare(NodePropertyDefinition_fk, original.NodePropertyDefinition_fk))
				NodePropertyDefinition_fk = fresh.NodePropertyDefinition_fk;

			if (!bAutoSyncOnly && NeoCompare.Compare(Parent_fk, original.Parent_fk))
				Parent_fk = fresh.Parent_fk;

			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;

			// TreePath is refreshed even in auto-sync mode because it has only a private setter
			// and is therefore never edited locally.
			if (NeoCompare.Compare(TreePath, original.TreePath))
				TreePath = fresh.TreePath;

			if (!bAutoSyncOnly && NeoCompare.Compare(Type, original.Type))
				Type = fresh.Type;

			if (NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		#endregion Partial Methods
	}
}
