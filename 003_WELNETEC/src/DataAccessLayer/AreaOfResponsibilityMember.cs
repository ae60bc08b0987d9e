/*
 * Records that a node is a member of an area of responsibility, with an int of filter row id
 * flags, creation and current versions and a deleted flag. The area and the node are each linked
 * by an int key plus a cached object, which the key and object properties pass together to
 * inherited helpers. Scalars read their fields directly and write through SetProperty with the
 * property name. Refresh merges a newer copy in property by property, considering only
 * CreateVersion, Pk and Version when bAutoSyncOnly is true.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
        [DataContract]
        public partial class AreaOfResponsibilityMember : WelnetecEntity, IAreaOfResponsibilityMember 
        {
            private int _areaOfResponsibility_fk;
            private long _createVersion;
            private int _filterRowIdFlags;
            private bool _isDeleted;
            private int _node_fk;
            private int _pk;
            private long _version;
            /// <summary>
            /// The cached objects carry no DataMember, so DataContract serialization sends only the
            /// _fk keys for these two links.
            /// </summary>
            private AreaOfResponsibility _areaOfResponsibilityRef;
            private Node _nodeRef;
	
            /// <summary>
            /// Reads return _pk directly, while writes pass through the private Pk setter, so an
            /// identity set via the base class takes the SetProperty path.
            /// </summary>
            protected override int EntityId
            {
                get { return _pk; }
                set { Pk = value; }
            }

            /// <summary>
            /// Each property is compared on its own. When NeoCompare.Compare of the current and
            /// original values returns true the fresh value replaces it; otherwise the current one
            /// stays. A null original throws at the latest on the Pk comparison, which is never
            /// skipped.
            /// </summary>
            protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
            {
                AreaOfResponsibilityMember original = (AreaOfResponsibilityMember)originalEntity;
                AreaOfResponsibilityMember fresh = (AreaOfResponsibilityMember)freshEntity;

                if(bAutoSyncOnly == false && NeoCompare.Compare(AreaOfResponsibility_fk,original.AreaOfResponsibility_fk)){AreaOfResponsibility_fk = fresh.AreaOfResponsibility_fk;}
                if(NeoCompare.Compare(CreateVersion,original.CreateVersion)){CreateVersion = fresh.CreateVersion;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(FilterRowIdFlags,original.FilterRowIdFlags)){FilterRowIdFlags = fresh.FilterRowIdFlags;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(IsDeleted,original.IsDeleted)){IsDeleted = fresh.IsDeleted;}
                // The Node key is written through its setter, so the cached _nodeRef is handed to
                // SetForeignKey with the new key, as in any assignment.
                if(bAutoSyncOnly == false && NeoCompare.Compare(Node_fk,original.Node_fk)){Node_fk = fresh.Node_fk;}
                if(NeoCompare.Compare(Pk,original.Pk)){Pk = fresh.Pk;}
                if(NeoCompare.Compare(Version,original.Version)){Version = fresh.Version;}
            }

            [DataMember]
            public int AreaOfResponsibility_fk
            {
            	get { return GetForeignKey<AreaOfResponsibility>(ref _areaOfResponsibility_fk, _areaOfResponsibilityRef); }
	            set {  SetForeignKey<AreaOfResponsibility>(ref _areaOfResponsibility_fk, value, ref _areaOfResponsibilityRef, "AreaOfResponsibility_fk"); }
            }		

            [DataMember]
            public long CreateVersion
            {
	            get { return _createVersion; }
                private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
            }		

                    [DataMember]
                    public int FilterRowIdFlags
                    {
                        get { return _filterRowIdFlags; }
                        set { SetProperty<int>(ref _filterRowIdFlags, value, "FilterRowIdFlags"); }
                    }	

            [DataMember]
            public bool IsDeleted
            {
	            get { return _isDeleted; }
                private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
            }		

            [DataMember]
            public int Node_fk
            {
            	get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
	            set {  SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
            }		

            [DataMember]
            public int Pk
            {
	            get { return _pk; }
                // Pk, CreateVersion, Version and IsDeleted have private setters, so they change
                // only inside this class, through Refresh or the EntityId setter.
                private set { SetProperty<int>(ref _pk, value, "Pk"); }
            }		

            [DataMember]
            public long Version
            {
	            get { return _version; }
                private set { SetProperty<long>(ref _version, value, "Version"); }
            }		

                        /// <summary>
            /// Returns the Referenced <see cref="WELNETEC.DataAccessLayer.AreaOfResponsibility"/> instance.
            /// </summary>
            public AreaOfResponsibility AreaOfResponsibility
            {
            	get { return GetReference<AreaOfResponsibility>(ref _areaOfResponsibilityRef, _areaOfResponsibility_fk); }
	            set {  SetReference<AreaOfResponsibility>(ref _areaOfResponsibilityRef, value, ref _areaOfResponsibility_fk, "AreaOfResponsibility"); }
            }
                        /// <summary>
            /// Returns the Referenced <see cref="WELNETEC.DataAccessLayer.Node"/> instance.
            /// </summary>
            public Node Node
            {
            	get { return GetReference<Node>(ref _nodeRef, _node_fk); }
	            // Setting a Node also passes _node_fk by ref, so the helper can keep the key in
	            // step with the assigned object. The name passed along is "Node", not "Node_fk".
	            set {  SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
            }		
        }
}
