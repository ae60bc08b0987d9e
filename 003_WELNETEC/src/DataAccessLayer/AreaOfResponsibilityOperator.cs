/*
 * Links one Subscriber to one AreaOfResponsibility and records whether that subscriber is
 * responsible for it. Each link keeps an int key field and a cached reference field side by side.
 * The key properties pass both fields to GetForeignKey and SetForeignKey, and the navigation
 * properties pass both to GetReference and SetReference, so the two fields are always handled as a
 * pair. Pk, Version, CreateVersion and IsDeleted have private setters, which in this class are
 * changed only by EntityId and Refresh. Refresh merges a reloaded copy into this instance.
 */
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
	public partial class AreaOfResponsibilityOperator : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.IAreaOfResponsibilityOperator
	{
		#region Private Fields

		/// <summary>
		/// field to hold column value or loaded from other table if original value set to default.
		/// </summary>
		private int _areaOfResponsibility_fk;

		/// <summary>
		/// Backing Store for CreateVersion property
		/// </summary>
		private long _createVersion;

		/// <summary>
		/// Backing Store for IsDeleted property
		/// </summary>
		private bool _isDeleted;

		/// <summary>
		/// Backing Store for IsResponsible property
		/// </summary>
		private bool _isResponsible;

		/// <summary>
		/// Backing Store for Pk property
		/// </summary>
		private int _pk;

		/// <summary>
		/// field to hold column value or loaded from other table if original value set to default.
		/// </summary>
		private int _subscriber_fk;

		/// <summary>
		/// Backing Store for Version property
		/// </summary>
		private long _version;

		/// <summary>
		/// Cached AreaOfResponsibility object paired with _areaOfResponsibility_fk. The key and
		/// navigation accessors both receive this field and the key field together.
		/// </summary>
		private AreaOfResponsibility _areaOfResponsibilityRef;

		private Subscriber _subscriberRef;

		#endregion Private Fields

		#region Public Properties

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
		/// Besides the two keys and their navigation properties, this is the only value a caller
		/// can set from outside the class.
		/// </summary>
		[DataMember()]
		public bool IsResponsible
		{
			get
			{
				return _isResponsible;
			}
			set
			{
				SetProperty(ref _isResponsible, value);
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

		/// <summary>
		/// Foreign Key (EntityRef.FieldMember) to [Subscriber.Pk]
		/// </summary>
		[DataMember()]
		public int Subscriber_fk
		{
			get
			{
				return GetForeignKey(ref _subscriber_fk, _subscriberRef);
			}
			// A non-nullable int, so a link read before any assignment carries 0 rather than null.
			set
			{
				SetForeignKey(ref _subscriber_fk, value, ref _subscriberRef);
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

		public Subscriber Subscriber
		{
			get
			{
				return GetReference<Subscriber>(ref _subscriberRef, _subscriber_fk);
			}
			set
			{
				SetReference<Subscriber>(ref _subscriberRef, value, ref _subscriber_fk);
			}
		}

		#endregion Public Properties

		#region Partial Methods

		/// <summary>
		/// Exposes _pk to the base class as the entity id; the setter routes through Pk so that
		/// SetProperty runs.
		/// </summary>
		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Casts both arguments to AreaOfResponsibilityOperator, so another entity type throws
		/// InvalidCastException. Each property takes the fresh value only when NeoCompare.Compare
		/// of its current and original values returns true. With bAutoSyncOnly true, only
		/// CreateVersion, Pk and Version are considered; AreaOfResponsibility_fk, IsDeleted,
		/// IsResponsible and Subscriber_fk keep their current values.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			AreaOfResponsibilityOperator original = (AreaOfResponsibilityOperator)originalEntity;
			AreaOfResponsibilityOperator fresh = (AreaOfResponsibilityOperator)freshEntity;

			if (!bAutoSyncOnly && NeoCompare.Compare(AreaOfResponsibility_fk, original.AreaOfResponsibility_fk))
				AreaOfResponsibility_fk = fresh.AreaOfResponsibility_fk;

			if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;

			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;

			if (!bAutoSyncOnly && NeoCompare.Compare(IsResponsible, original.IsResponsible))
				IsResponsible = fresh.IsResponsible;

			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;

			// Assigning through Subscriber_fk rather than the field hands _subscriberRef to
			// SetForeignKey together with the new key.
			if (!bAutoSyncOnly && NeoCompare.Compare(Subscriber_fk, original.Subscriber_fk))
				Subscriber_fk = fresh.Subscriber_fk;

			if (NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		#endregion Partial Methods
	}
}
