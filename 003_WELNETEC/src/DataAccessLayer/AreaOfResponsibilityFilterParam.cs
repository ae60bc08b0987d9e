/*
 * Holds one parameter of an area-of-responsibility filter: a condition and an operation from the
 * shared enums, an int detail and a string value. It also carries creation and current versions
 * and a deleted flag. The parent filter is linked by an int key plus a cached object, which are
 * passed together to inherited helpers. Every scalar is written through SetProperty with its
 * property name. Refresh merges a newer copy in property by property and skips all but
 * CreateVersion, Pk and Version in auto-sync-only mode.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
        [DataContract]
        public partial class AreaOfResponsibilityFilterParam : WelnetecEntity, IAreaOfResponsibilityFilterParam 
        {
            private int _areaOfResponsibilityFilter_fk;
            /// <summary>
            /// Condition and Operation have no initializer, so both start at their enum's zero
            /// value until set.
            /// </summary>
            private Solrovia.Unison.Abstractions.Enums.FilterParamCondition _condition;
            private long _createVersion;
            private int _detail;
            private bool _isDeleted;
            private Solrovia.Unison.Abstractions.Enums.FilterParamOperation _operation;
            private int _pk;
            private long _version;
            /// <summary>
            /// The cached parent filter is not a data member, so only the int key is serialized for
            /// this link.
            /// </summary>
            private AreaOfResponsibilityFilter _areaOfResponsibilityFilterRef;
		
	        /// <summary>
	        /// _value starts as string.Empty, so a new param returns an empty Value, not null,
	        /// before assignment.
	        /// </summary>
	        private string _value = string.Empty;
	
            protected override int EntityId
            {
                get { return _pk; }
                set { Pk = value; }
            }

            /// <summary>
            /// Of the nine properties compared here, six are gated by bAutoSyncOnly. When it is
            /// true, only CreateVersion, Pk and Version can change, so a fresh copy with a new
            /// Condition, Operation, Detail or Value leaves those as they are.
            /// </summary>
            protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
            {
                AreaOfResponsibilityFilterParam original = (AreaOfResponsibilityFilterParam)originalEntity;
                AreaOfResponsibilityFilterParam fresh = (AreaOfResponsibilityFilterParam)freshEntity;

                if(bAutoSyncOnly == false && NeoCompare.Compare(AreaOfResponsibilityFilter_fk,original.AreaOfResponsibilityFilter_fk)){AreaOfResponsibilityFilter_fk = fresh.AreaOfResponsibilityFilter_fk;}
                // Enum values go through the same NeoCompare.Compare call as the ints and strings,
                // and the fresh value is taken only when that call returns true.
                if(bAutoSyncOnly == false && NeoCompare.Compare(Condition,original.Condition)){Condition = fresh.Condition;}
                if(NeoCompare.Compare(CreateVersion,original.CreateVersion)){CreateVersion = fresh.CreateVersion;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(Detail,original.Detail)){Detail = fresh.Detail;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(IsDeleted,original.IsDeleted)){IsDeleted = fresh.IsDeleted;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(Operation,original.Operation)){Operation = fresh.Operation;}
                if(NeoCompare.Compare(Pk,original.Pk)){Pk = fresh.Pk;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(Value,original.Value)){Value = fresh.Value;}
                if(NeoCompare.Compare(Version,original.Version)){Version = fresh.Version;}
            }

            [DataMember]
            public int AreaOfResponsibilityFilter_fk
            {
            	// The parent filter's AreaOfResponsibilityFilterParams collection selects params
            	// by this property, so the key here decides which filter lists this param.
            	get { return GetForeignKey<AreaOfResponsibilityFilter>(ref _areaOfResponsibilityFilter_fk, _areaOfResponsibilityFilterRef); }
	            set {  SetForeignKey<AreaOfResponsibilityFilter>(ref _areaOfResponsibilityFilter_fk, value, ref _areaOfResponsibilityFilterRef, "AreaOfResponsibilityFilter_fk"); }
            }		

                    [DataMember]
                    public Solrovia.Unison.Abstractions.Enums.FilterParamCondition Condition
                    {
                        get { return _condition; }
                        set { SetProperty<Solrovia.Unison.Abstractions.Enums.FilterParamCondition>(ref _condition, value, "Condition"); }
                    }	

            [DataMember]
            public long CreateVersion
            {
	            get { return _createVersion; }
                private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
            }		

            [DataMember]
            public int Detail
            {
                get { return _detail; }
                set { SetProperty<int>(ref _detail, value, "Detail"); }
            }	

            [DataMember]
            public bool IsDeleted
            {
	            get { return _isDeleted; }
                private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
            }		

                    [DataMember]
                    public Solrovia.Unison.Abstractions.Enums.FilterParamOperation Operation
                    {
                        get { return _operation; }
                        set { SetProperty<Solrovia.Unison.Abstractions.Enums.FilterParamOperation>(ref _operation, value, "Operation"); }
                    }	

            [DataMember]
            public int Pk
            {
	            get { return _pk; }
                private set { SetProperty<int>(ref _pk, value, "Pk"); }
            }		
		
	        [DataMember]
	        public string Value
            {
                get { return _value; }
                set { SetProperty<string>(ref _value, value, "Value"); }
            }		

            [DataMember]
            public long Version
            {
	            get { return _version; }
                private set { SetProperty<long>(ref _version, value, "Version"); }
            }		

                        /// <summary>
            /// Returns the Referenced <see cref="WELNETEC.DataAccessLayer.AreaOfResponsibilityFilter"/> instance.
            /// </summary>
            public AreaOfResponsibilityFilter AreaOfResponsibilityFilter
            {
            	// GetReference receives the cached filter by ref together with the key, so it can
            	// set _areaOfResponsibilityFilterRef from _areaOfResponsibilityFilter_fk when the
            	// object is read.
            	get { return GetReference<AreaOfResponsibilityFilter>(ref _areaOfResponsibilityFilterRef, _areaOfResponsibilityFilter_fk); }
	            set {  SetReference<AreaOfResponsibilityFilter>(ref _areaOfResponsibilityFilterRef, value, ref _areaOfResponsibilityFilter_fk, "AreaOfResponsibilityFilter"); }
            }		
        }
}
