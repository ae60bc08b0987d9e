/*
 * Entity for a graphic view that can sit in a folder, under a parent view and under a segmentation
 * profile, all three optional. Child views, graphic objects, nodes, node defaults, operator group
 * graphics and property data hang off it through collections. Its XML and binary payloads are not
 * data-contract members. They are read on demand through the context's FnGet calls, cached against
 * Version, and written through SpSet calls that drop the cache on success. Refresh merges a
 * freshly loaded copy, and once it moves Version, the next payload read fetches again.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

using System;
using System.Runtime.Serialization;


namespace WELNETEC.DataAccessLayer;

    [DataContract]
    public class GraphicView : WelnetecEntity, IFolderObject, ISegmentedObject, IGraphicView
    {
        #region Member vars
        /// <summary>
        /// Version at which XmlData was last fetched; SetXmlData puts it back to 0 so the next read
        /// fetches.
        /// </summary>
        private long m_iLastXmlGet = 0;
        /// <summary>
        /// Version at which BinData was last fetched, kept apart from the XML one so each payload
        /// is fetched on its own.
        /// </summary>
        private long m_iLastBinGet = 0;
        private string m_strXmlData;
        private byte[] m_arBinData;
        private long _binDataLen;
        private long _createVersion;
        private int? _folder_fk;
        private bool _isDeleted;
        private bool _isTemplate;
        private string _name = string.Empty;
        private int? _parent_fk;
        private int _pk;
        private byte[] _screenShot;
        private int? _segmentationProfile_fk;
        private string _treePath;
        private long _version;
        private Folder _folderRef;
        private GraphicView _parentRef;
        private SegmentationProfile _segmentationProfileRef;
        #endregion


        #region Public Methods

        /// <summary>
        /// Fetches only when Version differs from the version of the last fetch. With Version 7,
        /// the first read fetches and records 7, and later reads return the cached string. Once
        /// Refresh moves Version to 8, the next read fetches again. While Version equals the
        /// recorded value, including 0 before any fetch, the stored field is returned as it stands.
        /// </summary>
        public string XmlData
        {
            get
            {
                if (m_iLastXmlGet != Version)
                {
                    // Must call via fn: when calling GraphicObject.XmlData compiled code will call the dll method not the SP
                    m_strXmlData = Context.FnGetGraphicViewXmlData(Pk);
                    m_iLastXmlGet = Version;
                }
                return m_strXmlData;
            }
        }

        /// <summary>
        /// This method does not change Version, so on success the recorded fetch version is reset
        /// to 0 to make the next XmlData read go back to the database. On failure the cache is kept
        /// and an exception naming the view is thrown.
        /// </summary>
        public void SetXmlData(string strXmlData)
        {
            if (Context.SpSetGraphicViewXmlData(Pk, strXmlData))
            {
                m_iLastXmlGet = 0;
            }
            else
                throw new Exception(string.Format("Could not set XmlData - {0} not saved?", Name));
        }

        /// <summary>
        /// Same version-keyed caching as XmlData, using m_iLastBinGet instead.
        /// </summary>
        public byte[] BinData
        {
            get
            {
                if (m_iLastBinGet != Version)
                {
                    // Must call via fn: when calling GraphicObject.BinData compiled code will call the dll method not the SP
                    m_arBinData = Context.FnGetGraphicViewBinData(Pk);
                    m_iLastBinGet = Version;
                }
                return m_arBinData;
            }
        }

        /// <summary>
        /// Success clears the binary cache the same way SetXmlData clears the XML one; failure
        /// keeps the cache and throws with the view's name.
        /// </summary>
        public void SetBinData(byte[] arBinData)
        {
            if (Context.SpSetGraphicViewBinData(Pk, arBinData))
            {
                m_iLastBinGet = 0;
            }
            else
                throw new Exception(string.Format("Could not set BinData - {0} not saved?", Name));
        }

        /// <summary>
        /// Builds a new GraphicMapLink on every read, so two reads give distinct instances.
        /// </summary>
        public GraphicMapLink GraphicMapLink { get { return new GraphicMapLink(this); } }

        /// <summary>
        /// Each property takes the fresh value only when NeoCompare.Compare of its current value
        /// and the original returns true. With bAutoSyncOnly set, only BinDataLen, CreateVersion,
        /// Pk, TreePath and Version are merged. A merged Version differing from the recorded fetch
        /// versions makes both payload caches fetch again on their next read.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var originalObject = (GraphicView)originalEntity;
            var freshObject = (GraphicView)freshEntity;
            if (NeoCompare.Compare(BinDataLen, originalObject.BinDataLen)) BinDataLen = freshObject.BinDataLen;
            if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(Folder_fk, originalObject.Folder_fk)) Folder_fk = freshObject.Folder_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsTemplate, originalObject.IsTemplate)) IsTemplate = freshObject.IsTemplate;
            if (!bAutoSyncOnly && NeoCompare.Compare(Name, originalObject.Name)) Name = freshObject.Name;
            if (!bAutoSyncOnly && NeoCompare.Compare(Parent_fk, originalObject.Parent_fk)) Parent_fk = freshObject.Parent_fk;
            if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(ScreenShot, originalObject.ScreenShot)) ScreenShot = freshObject.ScreenShot;
            if (!bAutoSyncOnly && NeoCompare.Compare(SegmentationProfile_fk, originalObject.SegmentationProfile_fk)) SegmentationProfile_fk = freshObject.SegmentationProfile_fk;
            if (NeoCompare.Compare(TreePath, originalObject.TreePath)) TreePath = freshObject.TreePath;
            if (NeoCompare.Compare(Version, originalObject.Version)) Version = freshObject.Version;
        }

        #endregion Public Methods


        #region My Public Properties

        /// <summary>
        /// Serialized separately from the payload, so reading the length never calls
        /// FnGetGraphicViewBinData.
        /// </summary>
        [DataMember]
        public long BinDataLen { get => _binDataLen; private set => SetProperty(ref _binDataLen, value); }

        [DataMember]
        public long CreateVersion { get => _createVersion; private set => SetProperty(ref _createVersion, value); }

        /// <summary>
        /// Nullable, so a view can exist without a folder; the key and the Folder reference share
        /// _folder_fk and _folderRef.
        /// </summary>
        [DataMember]
        public int? Folder_fk { get => GetForeignKey(ref _folder_fk, _folderRef); set => SetForeignKey(ref _folder_fk, value, ref _folderRef); }

        [DataMember]
        public bool IsDeleted { get => _isDeleted; private set => SetProperty(ref _isDeleted, value); }

        [DataMember]
        public bool IsTemplate { get => _isTemplate; set => SetProperty(ref _isTemplate, value); }

        [DataMember]
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        /// <summary>
        /// Self-reference to another view; the views pointing here through it are listed by
        /// ChildGraphicViews.
        /// </summary>
        [DataMember]
        public int? Parent_fk { get => GetForeignKey(ref _parent_fk, _parentRef); set => SetForeignKey(ref _parent_fk, value, ref _parentRef); }

        [DataMember]
        public int Pk { get => _pk; private set => SetProperty(ref _pk, value); }

        [DataMember]
        public byte[] ScreenShot
        {
            get => _screenShot;
            set => SetProperty(ref _screenShot, value);
        }

        [DataMember]
        public int? SegmentationProfile_fk { get => GetForeignKey(ref _segmentationProfile_fk, _segmentationProfileRef); set => SetForeignKey(ref _segmentationProfile_fk, value, ref _segmentationProfileRef); }

        /// <summary>
        /// Private setter, so TreePath changes only when Refresh merges it, which happens even in
        /// auto-sync mode.
        /// </summary>
        [DataMember]
        public string TreePath { get => _treePath; private set => SetProperty(ref _treePath, value); }

        [DataMember]
        public long Version { get => _version; private set => SetProperty(ref _version, value); }

        /// <summary>
        /// Not part of the data contract; built by the base class from GraphicObject rows whose
        /// GraphicView_fk links to this view, and the other collections below follow the same
        /// pattern.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<GraphicObject> GraphicObjects { get => GetCollection<GraphicObject>(o => o.GraphicView_fk); }

        public Folder Folder { get => GetReference(ref _folderRef, _folder_fk); set => SetReference(ref _folderRef, value, ref _folder_fk); }
        public GraphicView Parent { get => GetReference(ref _parentRef, _parent_fk); set => SetReference(ref _parentRef, value, ref _parent_fk); }

        [IgnoreDataMember]
        public NeoEntityCollection<GraphicView> ChildGraphicViews { get => GetCollection<GraphicView>(o => o.Parent_fk); }

        public SegmentationProfile SegmentationProfile { get => GetReference(ref _segmentationProfileRef, _segmentationProfile_fk); set => SetReference(ref _segmentationProfileRef, value, ref _segmentationProfile_fk); }

        [IgnoreDataMember]
        public NeoEntityCollection<GraphicViewPropertyData> GraphicViewPropertyDatas { get => GetCollection<GraphicViewPropertyData>(o => o.GraphicView_fk); }

        [IgnoreDataMember]
        public NeoEntityCollection<Node> Nodes { get => GetCollection<Node>(o => o.GraphicView_fk); }

        [IgnoreDataMember]
        public NeoEntityCollection<NodeDefaultObject> NodeDefaultObjects { get => GetCollection<NodeDefaultObject>(o => o.GraphicView_fk); }

        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroupGraphic> OperatorGroupGraphics { get => GetCollection<OperatorGroupGraphic>(o => o.GraphicView_fk); }
        /// <summary>
        /// The base class reads the key from the field but writes it through Pk and its SetProperty
        /// call.
        /// </summary>
        protected override int EntityId { get => _pk; set => Pk = value; }

        #endregion

    }// end GraphicView
