/*
 * Entity for a folder in a tree of folders, linked to its parent through the nullable Parent_fk
 * and filtered by ObjectType and ViewID. TreePath holds folder ids separated by '/', and
 * GetTreePathName turns those ids into a readable path of folder names by looking each one up
 * through the context. Folders are marked deleted through IsDeleted instead of being removed, so
 * HasChildren ignores deleted children. Refresh merges values from a fresh copy of the row, and
 * the collection properties return rows that reference this folder by foreign key.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class Folder : WelnetecEntity, INamedObject, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, IFolder
    {
        private long _createVersion;
        private bool _isDeleted;
        private string _name = string.Empty;
        private string _objectType = string.Empty;
        private int? _parent_fk;
        private int _pk;
        private string _treePath;
        private long _version;
        private Guid _viewID;
        private Folder _parentRef;

        /// <summary>
        /// Enumerates ChildFolders and counts only the ones not marked deleted, so a folder whose
        /// children are all deleted returns false.
        /// </summary>
        public bool HasChildren => ChildFolders.Any(f => !f.IsDeleted);

        /// <summary>
        /// Builds a name path from TreePath; for example, TreePath "/3/7/12/" on folder 12 named
        /// "C", where 3 is "A" and 7 is "B", gives "A/B/C". A null TreePath returns an empty
        /// string, and an empty TreePath returns just Name.
        /// </summary>
        public string GetTreePathName(WELNETEC4Main pDB)
        {
            if (TreePath == null)
            {
                return string.Empty;
            }

            string dbTreeObject = string.Empty;
            string[] folderIDs = this.TreePath.Split('/');

            foreach (string strFolderID in folderIDs)
            {
                // Empty segments, such as those from a leading or trailing '/', are skipped.
                if (strFolderID == string.Empty) /* NOP */;
                else if (dbTreeObject == string.Empty)
                {
                    // Every segment must parse as an int, or Convert.ToInt32 throws.
                    // onlyCached is false, so a folder that is not loaded yet is read from the store.
                    var folder = pDB.Folders.FindEntityById(Convert.ToInt32(strFolderID), onlyCached: false);

                    // This is a reference comparison, so the folder's own id is skipped only when
                    // the lookup returns this same instance; its Name is added once at the end
                    // instead.
                    if (folder != this)
                    {
                        dbTreeObject = folder.Name;
                    }
                }

                else
                {
                    // Names after the first are joined with '/'.
                    var folder = pDB.Folders.FindEntityById(Convert.ToInt32(strFolderID), onlyCached: false);

                    if (folder != this)
                    {
                        dbTreeObject = dbTreeObject + "/" + folder.Name;
                    }
                }
            }

            // Adds the folder's own Name last, with a '/' only if ancestor names came before it.
            if (dbTreeObject != string.Empty)
            {
                dbTreeObject = dbTreeObject + "/" + Name;
            }
            else
            {
                dbTreeObject = Name;
            }

            return dbTreeObject;
        }

        protected override int EntityId
        {
            get => Pk;
            set => Pk = value;
        }

        /// <summary>
        /// Same merge as the other entities; with bAutoSyncOnly true, TreePath is still refreshed
        /// together with CreateVersion, Pk and Version.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            Folder pOriginal = (Folder)originalEntity;
            Folder pFresh = (Folder)freshEntity;

            if (NeoCompare.Compare(CreateVersion, pOriginal.CreateVersion)) this.CreateVersion = pFresh.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, pOriginal.IsDeleted)) this.IsDeleted = pFresh.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(Name, pOriginal.Name)) this.Name = pFresh.Name;
            if (!bAutoSyncOnly && NeoCompare.Compare(ObjectType, pOriginal.ObjectType)) this.ObjectType = pFresh.ObjectType;
            if (!bAutoSyncOnly && NeoCompare.Compare(Parent_fk, pOriginal.Parent_fk)) this.Parent_fk = pFresh.Parent_fk;
            if (NeoCompare.Compare(Pk, pOriginal.Pk)) this.Pk = pFresh.Pk;
            if (NeoCompare.Compare(TreePath, pOriginal.TreePath)) this.TreePath = pFresh.TreePath;
            if (NeoCompare.Compare(Version, pOriginal.Version)) this.Version = pFresh.Version;
            if (!bAutoSyncOnly && NeoCompare.Compare(ViewID, pOriginal.ViewID)) this.ViewID = pFresh.ViewID;
        }

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, "Name"); }
        }

        [DataMember]
        public string ObjectType
        {
            get { return _objectType; }
            set { SetProperty(ref _objectType, value, "ObjectType"); }
        }

        /// <summary>
        /// Null means the folder has no parent; GetFolders selects these as the top level.
        /// </summary>
        [DataMember]
        public int? Parent_fk
        {
            get { return GetForeignKey<Folder>(ref _parent_fk, _parentRef); }
            set { SetForeignKey<Folder>(ref _parent_fk, value, ref _parentRef, "Parent_fk"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty(ref _pk, value, "Pk"); }
        }

        /// <summary>
        /// The setter is private and only Refresh assigns it here, so the path comes from the store
        /// and is never built locally.
        /// </summary>
        [DataMember]
        public string TreePath
        {
            get { return _treePath; }
            private set { SetProperty(ref _treePath, value, "TreePath"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty(ref _version, value, "Version"); }
        }

        /// <summary>
        /// Compared with the plugin id passed to GetFolders.
        /// </summary>
        [DataMember]
        public Guid ViewID
        {
            get { return _viewID; }
            set { SetProperty(ref _viewID, value, "ViewID"); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AccessGroup> AccessGroups
        {
            get { return GetCollection<AccessGroup>(o => o.Folder_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AlarmType> AlarmTypes
        {
            get { return GetCollection<AlarmType>(o => o.Folder_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<CardLayout> CardLayouts
        {
            get { return GetCollection<CardLayout>(o => o.Folder_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<CardProfile> CardProfiles
        {
            get { return GetCollection<CardProfile>(o => o.Folder_fk); }
        }

        public Folder Parent
        {
            get { return GetReference<Folder>(ref _parentRef, _parent_fk); }
            set { SetReference<Folder>(ref _parentRef, value, ref _parent_fk, "Parent"); }
        }

        /// <summary>
        /// Includes deleted child folders; HasChildren filters them out.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<Folder> ChildFolders
        {
            get { return GetCollection<Folder>(o => o.Parent_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<GraphicView> GraphicViews
        {
            get { return GetCollection<GraphicView>(o => o.Folder_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<LogQuery> LogQueries
        {
            get { return GetCollection<LogQuery>(o => o.Folder_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Node> Nodes
        {
            get { return GetCollection<Node>(o => o.Folder_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Report> Reports
        {
            get { return GetCollection<Report>(o => o.Folder_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<TermTemplate> TermTemplates
        {
            get { return GetCollection<TermTemplate>(o => o.Folder_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<User> Users
        {
            get { return GetCollection<User>(o => o.Folder_fk); }
        }
    }
}
